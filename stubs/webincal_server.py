#!/usr/bin/env python3
"""Stand-in for the WebInCal server, which can't be had here. Loopback only.

It serves one folder:
  POST (any path)           -> {"access_token":"<new random token>"}
  HEAD/GET ?deviceid=N      -> <folder>/N.zip with its Content-Length, 404 when there is none
  GET ?filename=NAME        -> <folder>/NAME
  GET .../Updater.txt       -> <folder>/Updater.txt, with no token (the broadcast file)
Any other request without a token it issued in its Authorization header gets 401.
Usage: webincal_server.py <folder> [port, default 8470]
"""
import os
import secrets
import sys
import threading
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, urlparse

TOKENS = set()
LOCK = threading.Lock()


class Handler(BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.1"

    def do_POST(self):
        self.rfile.read(int(self.headers.get("Content-Length") or 0))
        token = secrets.token_hex(16)
        with LOCK:
            TOKENS.add(token)
        self.reply(200, ('{"access_token":"%s","token_type":"Bearer"}' % token).encode(), True)

    def do_HEAD(self):
        self.serve(False)

    def do_GET(self):
        self.serve(True)

    def serve(self, body):
        url = urlparse(self.path)
        query = parse_qs(url.query)
        if os.path.basename(url.path) == "Updater.txt":
            return self.send_file("Updater.txt", body)
        with LOCK:
            known = (self.headers.get("Authorization") or "").strip() in TOKENS
        if not known:
            return self.reply(401, b"", body)
        if "deviceid" in query:
            return self.send_file(query["deviceid"][0] + ".zip", body)
        if "filename" in query:
            return self.send_file(query["filename"][0], body)
        self.reply(404, b"", body)

    def send_file(self, name, body):
        path = os.path.join(self.server.folder, os.path.basename(name))
        if not os.path.isfile(path):
            return self.reply(404, b"", body)
        with open(path, "rb") as f:
            self.reply(200, f.read(), body)

    def reply(self, code, data, body):
        self.send_response(code)
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        if body:
            self.wfile.write(data)

    def log_message(self, *args):
        pass


if __name__ == "__main__":
    server = ThreadingHTTPServer(("127.0.0.1", int(sys.argv[2]) if len(sys.argv) > 2 else 8470), Handler)
    server.folder = os.path.abspath(sys.argv[1])
    server.serve_forever()
