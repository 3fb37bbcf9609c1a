#!/usr/bin/env python3
"""Stand-in for a network camera (a device, not rebuilt). Answers each <Probe> sent to
239.255.255.250:37020 by sending there a <ProbeMatch> with the probe's Uuid, its MAC,
IPv4Address 127.0.0.1 and its HttpPort.
usage: camera.py MAC HTTP_PORT"""
import re
import socket
import struct
import sys

mac, http_port = sys.argv[1], sys.argv[2]
group = ('239.255.255.250', 37020)
sock = socket.socket(socket.AF_INET, socket.SOCK_DGRAM)
sock.setsockopt(socket.SOL_SOCKET, socket.SO_REUSEADDR, 1)
sock.bind(('', group[1]))
sock.setsockopt(socket.IPPROTO_IP, socket.IP_ADD_MEMBERSHIP,
                struct.pack('4s4s', socket.inet_aton(group[0]), socket.inet_aton('0.0.0.0')))
while True:
    data, sender = sock.recvfrom(4096)
    probe = re.search(r'<Probe><Uuid>(.*?)</Uuid>', data.decode('utf-8', 'replace'))
    if probe:
        print('probe %s from %s' % (probe.group(1), sender[0]), flush=True)
        reply = ('<?xml version="1.0" encoding="UTF-8"?><ProbeMatch><Uuid>%s</Uuid><MAC>%s</MAC>'
                 '<IPv4Address>127.0.0.1</IPv4Address><HttpPort>%s</HttpPort></ProbeMatch>'
                 % (probe.group(1), mac, http_port))
        sock.sendto(reply.encode('utf-8'), group)
