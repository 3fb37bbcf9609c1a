namespace DeviceDiscover
{
    partial class Form1
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.btnCmd = new System.Windows.Forms.Button();
            this.tbRcv = new System.Windows.Forms.TextBox();
            this.btnCpyUID = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.cbDetail = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.lv1 = new System.Windows.Forms.ListView();
            this.cms1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.lockAppToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.unlockAppToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.shutAppToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.controlPanelToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.updateAPKToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.connectScreen = new System.Windows.Forms.ToolStripMenuItem();
            this.ofd1 = new System.Windows.Forms.OpenFileDialog();
            this.stbFileManage = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.cms1.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Margin = new System.Windows.Forms.Padding(15, 14, 15, 14);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.btnCmd);
            this.splitContainer1.Panel1.Controls.Add(this.tbRcv);
            this.splitContainer1.Panel1.Controls.Add(this.btnCpyUID);
            this.splitContainer1.Panel1.Controls.Add(this.label2);
            this.splitContainer1.Panel1.Controls.Add(this.cbDetail);
            this.splitContainer1.Panel1.Controls.Add(this.label1);
            this.splitContainer1.Panel1.Controls.Add(this.pictureBox1);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.lv1);
            this.splitContainer1.Size = new System.Drawing.Size(1131, 492);
            this.splitContainer1.SplitterDistance = 53;
            this.splitContainer1.SplitterWidth = 6;
            this.splitContainer1.TabIndex = 9;
            // 
            // btnCmd
            // 
            this.btnCmd.Location = new System.Drawing.Point(544, 24);
            this.btnCmd.Margin = new System.Windows.Forms.Padding(4);
            this.btnCmd.Name = "btnCmd";
            this.btnCmd.Size = new System.Drawing.Size(96, 34);
            this.btnCmd.TabIndex = 15;
            this.btnCmd.Text = "STB控制";
            this.btnCmd.UseVisualStyleBackColor = true;
            this.btnCmd.Click += new System.EventHandler(this.btnCmd_Click);
            // 
            // tbRcv
            // 
            this.tbRcv.Location = new System.Drawing.Point(1082, 22);
            this.tbRcv.Margin = new System.Windows.Forms.Padding(4);
            this.tbRcv.Multiline = true;
            this.tbRcv.Name = "tbRcv";
            this.tbRcv.Size = new System.Drawing.Size(30, 42);
            this.tbRcv.TabIndex = 14;
            // 
            // btnCpyUID
            // 
            this.btnCpyUID.Location = new System.Drawing.Point(422, 24);
            this.btnCpyUID.Margin = new System.Windows.Forms.Padding(4);
            this.btnCpyUID.Name = "btnCpyUID";
            this.btnCpyUID.Size = new System.Drawing.Size(112, 34);
            this.btnCpyUID.TabIndex = 13;
            this.btnCpyUID.Text = "复制UID";
            this.btnCpyUID.UseVisualStyleBackColor = true;
            this.btnCpyUID.Click += new System.EventHandler(this.btnCpyUID_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(334, 32);
            this.label2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(62, 18);
            this.label2.TabIndex = 12;
            this.label2.Text = "V1.1.2";
            // 
            // cbDetail
            // 
            this.cbDetail.AutoSize = true;
            this.cbDetail.Location = new System.Drawing.Point(666, 32);
            this.cbDetail.Margin = new System.Windows.Forms.Padding(4);
            this.cbDetail.Name = "cbDetail";
            this.cbDetail.Size = new System.Drawing.Size(106, 22);
            this.cbDetail.TabIndex = 11;
            this.cbDetail.Text = "详细信息";
            this.cbDetail.UseVisualStyleBackColor = true;
            this.cbDetail.Visible = false;
            this.cbDetail.CheckedChanged += new System.EventHandler(this.cbDetail_CheckedChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("黑体", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label1.Location = new System.Drawing.Point(32, 24);
            this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(271, 33);
            this.label1.TabIndex = 10;
            this.label1.Text = "网络设备发现工具";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::DeviceDiscover.Properties.Resources.evbeza;
            this.pictureBox1.Location = new System.Drawing.Point(796, 18);
            this.pictureBox1.Margin = new System.Windows.Forms.Padding(4);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(262, 48);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox1.TabIndex = 9;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Click += new System.EventHandler(this.pictureBox1_Click);
            this.pictureBox1.DoubleClick += new System.EventHandler(this.pictureBox1_DoubleClick);
            // 
            // lv1
            // 
            this.lv1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lv1.FullRowSelect = true;
            this.lv1.HideSelection = false;
            this.lv1.Location = new System.Drawing.Point(0, 0);
            this.lv1.Margin = new System.Windows.Forms.Padding(4);
            this.lv1.MultiSelect = false;
            this.lv1.Name = "lv1";
            this.lv1.Size = new System.Drawing.Size(1131, 433);
            this.lv1.TabIndex = 16;
            this.lv1.UseCompatibleStateImageBehavior = false;
            this.lv1.View = System.Windows.Forms.View.Details;
            this.lv1.DoubleClick += new System.EventHandler(this.lv1_DoubleClick);
            this.lv1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.lv1_MouseDown);
            // 
            // cms1
            // 
            this.cms1.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.cms1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.lockAppToolStripMenuItem,
            this.unlockAppToolStripMenuItem,
            this.shutAppToolStripMenuItem,
            this.controlPanelToolStripMenuItem,
            this.updateAPKToolStripMenuItem,
            this.connectScreen,
            this.stbFileManage});
            this.cms1.Name = "cms1";
            this.cms1.Size = new System.Drawing.Size(241, 247);
            // 
            // lockAppToolStripMenuItem
            // 
            this.lockAppToolStripMenuItem.Name = "lockAppToolStripMenuItem";
            this.lockAppToolStripMenuItem.Size = new System.Drawing.Size(240, 30);
            this.lockAppToolStripMenuItem.Text = "锁定屏幕";
            this.lockAppToolStripMenuItem.Click += new System.EventHandler(this.lockAppToolStripMenuItem_Click);
            // 
            // unlockAppToolStripMenuItem
            // 
            this.unlockAppToolStripMenuItem.Name = "unlockAppToolStripMenuItem";
            this.unlockAppToolStripMenuItem.Size = new System.Drawing.Size(240, 30);
            this.unlockAppToolStripMenuItem.Text = "解除屏幕锁定";
            this.unlockAppToolStripMenuItem.Click += new System.EventHandler(this.unlockAppToolStripMenuItem_Click);
            // 
            // shutAppToolStripMenuItem
            // 
            this.shutAppToolStripMenuItem.Name = "shutAppToolStripMenuItem";
            this.shutAppToolStripMenuItem.Size = new System.Drawing.Size(240, 30);
            this.shutAppToolStripMenuItem.Text = "关闭应用";
            this.shutAppToolStripMenuItem.Click += new System.EventHandler(this.shutAppToolStripMenuItem_Click);
            // 
            // controlPanelToolStripMenuItem
            // 
            this.controlPanelToolStripMenuItem.Name = "controlPanelToolStripMenuItem";
            this.controlPanelToolStripMenuItem.Size = new System.Drawing.Size(240, 30);
            this.controlPanelToolStripMenuItem.Text = "控制面板";
            this.controlPanelToolStripMenuItem.Click += new System.EventHandler(this.controlPanelToolStripMenuItem_Click);
            // 
            // updateAPKToolStripMenuItem
            // 
            this.updateAPKToolStripMenuItem.Name = "updateAPKToolStripMenuItem";
            this.updateAPKToolStripMenuItem.Size = new System.Drawing.Size(240, 30);
            this.updateAPKToolStripMenuItem.Text = "安装更新包";
            this.updateAPKToolStripMenuItem.Click += new System.EventHandler(this.updateAPKToolStripMenuItem_Click);
            // 
            // connectScreen
            // 
            this.connectScreen.Name = "connectScreen";
            this.connectScreen.Size = new System.Drawing.Size(240, 30);
            this.connectScreen.Text = "连接屏幕";
            this.connectScreen.Click += new System.EventHandler(this.connectScreen_Click);
            // 
            // ofd1
            // 
            this.ofd1.FileName = "openFileDialog1";
            // 
            // stbFileManage
            // 
            this.stbFileManage.Name = "stbFileManage";
            this.stbFileManage.Size = new System.Drawing.Size(240, 30);
            this.stbFileManage.Text = "管理文件";
            this.stbFileManage.Click += new System.EventHandler(this.stbFileManage_Click);
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 18F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1131, 492);
            this.Controls.Add(this.splitContainer1);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.MaximumSize = new System.Drawing.Size(2692, 1179);
            this.MinimumSize = new System.Drawing.Size(1049, 448);
            this.Name = "Form1";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "设备发现工具";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.Form1_FormClosed);
            this.Load += new System.EventHandler(this.Form1_Load);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.cms1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.Button btnCpyUID;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.CheckBox cbDetail;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.TextBox tbRcv;
        private System.Windows.Forms.ListView lv1;
        private System.Windows.Forms.ContextMenuStrip cms1;
        private System.Windows.Forms.ToolStripMenuItem lockAppToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem unlockAppToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem shutAppToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem controlPanelToolStripMenuItem;
        private System.Windows.Forms.Button btnCmd;
        private System.Windows.Forms.ToolStripMenuItem updateAPKToolStripMenuItem;
        private System.Windows.Forms.OpenFileDialog ofd1;
        private System.Windows.Forms.ToolStripMenuItem connectScreen;
        private System.Windows.Forms.ToolStripMenuItem stbFileManage;
    }
}
