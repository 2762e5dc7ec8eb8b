#!/usr/bin/env python3
"""Stand-in for the fiducial point (PF) web server that AnFiducialiMng calls.

The real server holds the TAF (the table of fiducial points) and cannot be had here. This one
answers the same two calls from the TAF data file beside it (taf.txt: one PF a line,
"name;latitude;longitude" in decimal degrees):
  GET /verify           -> 200, the server answers
  GET /pf?name=<name>   -> 200 "latitude;longitude", or 404 when the TAF has no such name
Usage: python3 stubs/taf_server.py [port]   (binds 127.0.0.1, port 8765 by default, as App.config)
"""
import os
import sys
from http.server import BaseHTTPRequestHandler, HTTPServer
from urllib.parse import parse_qs, urlparse

TAF_FILE = os.path.join(os.path.dirname(os.path.abspath(__file__)), 'taf.txt')


def read_taf(path):
    points = {}
    with open(path, encoding='utf-8') as taf:
        for line in taf:
            fields = [field.strip() for field in line.split(';')]
            if len(fields) == 3 and fields[0]:
                points[fields[0]] = (fields[1], fields[2])
    return points


class TafHandler(BaseHTTPRequestHandler):
    def do_GET(self):
        url = urlparse(self.path)
        if url.path == '/verify':
            self.answer(200, 'OK')
        elif url.path == '/pf':
            name = parse_qs(url.query).get('name', [''])[0]
            point = read_taf(TAF_FILE).get(name)
            if point:
                self.answer(200, '%s;%s' % point)
            else:
                self.answer(404, 'PF non trovato')
        else:
            self.answer(404, 'Not found')

    def answer(self, status, text):
        body = text.encode('utf-8')
        self.send_response(status)
        self.send_header('Content-Type', 'text/plain; charset=utf-8')
        self.send_header('Content-Length', str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def log_message(self, *args):
        pass


if __name__ == '__main__':
    port = int(sys.argv[1]) if len(sys.argv) > 1 else 8765
    HTTPServer(('127.0.0.1', port), TafHandler).serve_forever()
