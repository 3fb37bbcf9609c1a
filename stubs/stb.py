#!/usr/bin/env python3
"""Stand-in for a set-top box (a device, not rebuilt). Announces itself to 127.0.0.1:9876 every 3 s,
answers each TCP connection on PORT with the command it received, and serves HTTP on PORT + 1:
GET / a page naming the box, GET /ExitApp answers OK.
usage: stb.py UID ID TYPE PORT"""
import socket
import socketserver
import sys
import threading
import time
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

uid, dev_id, dev_type, port = sys.argv[1], sys.argv[2], sys.argv[3], int(sys.argv[4])


class Command(socketserver.BaseRequestHandler):
    def handle(self):
        command = self.request.recv(4096).decode('utf-8', 'replace')
        print('command:', command, flush=True)
        self.request.sendall(('%s 收到: %s' % (uid, command)).encode('utf-8'))


class Page(BaseHTTPRequestHandler):
    def do_GET(self):
        if self.path == '/ExitApp':
            print('asked to exit the app', flush=True)
            body = 'OK'
        else:
            body = '<html><body><h1>机顶盒 %s (ID %s)</h1></body></html>' % (uid, dev_id)
        data = body.encode('utf-8')
        self.send_response(200)
        self.send_header('Content-Type', 'text/html; charset=utf-8')
        self.send_header('Content-Length', str(len(data)))
        self.end_headers()
        self.wfile.write(data)


socketserver.ThreadingTCPServer.allow_reuse_address = True
for server in (socketserver.ThreadingTCPServer(('127.0.0.1', port), Command),
               ThreadingHTTPServer(('127.0.0.1', port + 1), Page)):
    threading.Thread(target=server.serve_forever, daemon=True).start()

announcement = ('Device UID: %s\nDevice ID: %s\nDevice type: %s\nDevice address: 127.0.0.1\n'
                'Device port: %d\nTheme code: 1\nTheme name: 主题\n' % (uid, dev_id, dev_type, port))
udp = socket.socket(socket.AF_INET, socket.SOCK_DGRAM)
while True:
    udp.sendto(announcement.encode('utf-8'), ('127.0.0.1', 9876))
    time.sleep(3)
