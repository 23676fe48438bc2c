#!/usr/bin/env python3
"""Stands in for the 500px API that the 500px share dialog calls (App.config's "500pxUserLimitUrl").

GET /v1/users answers {"user": {...}} for the account its OAuth token names (the web service
stand-in makes the token as the hex of the account's name), from the data file (users.json beside
this script, or the one given): the account's record with its upload limit; an account that is not
there gets a 404. GET /v1/oauth/authorize is the 500px sign-in page the login window lands on.
Only 127.0.0.1 is served.

    python3 api500px.py [port, 80 by default] [data file]
"""
import json
import os
import re
import sys
from http.server import BaseHTTPRequestHandler, HTTPServer

PORT = int(sys.argv[1]) if len(sys.argv) > 1 else 80
DATA = sys.argv[2] if len(sys.argv) > 2 else os.path.join(os.path.dirname(os.path.abspath(__file__)), "users.json")


class Api(BaseHTTPRequestHandler):
    def do_GET(self):
        path = self.path.split("?")[0]
        if path == "/v1/oauth/authorize":
            return self.answer(200, "text/html", "<html><body>Signed in to 500px.</body></html>")
        token = re.search(r'oauth_token="([0-9A-Fa-f]+)"', self.headers.get("Authorization", ""))
        with open(DATA, encoding="utf-8") as data:
            users = json.load(data)
        user = users.get(bytes.fromhex(token.group(1)).decode("utf-8")) if token and path == "/v1/users" else None
        if user is None:
            return self.answer(404, "application/json", json.dumps({"status": 404, "error": "Not Found"}))
        self.answer(200, "application/json", json.dumps({"user": user}))

    def answer(self, status, kind, text):
        body = text.encode("utf-8")
        self.send_response(status)
        self.send_header("Content-Type", kind)
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)


HTTPServer(("127.0.0.1", PORT), Api).serve_forever()
