# Stand-in for the puzzle site (adventofcode.com), for runs and tests on this machine.
# Usage: python3 stubs/aoc_server.py PORT TOKEN FOLDER
# GET /<year>/day/<day>/input with the cookie session=TOKEN answers FOLDER/<year>/day/<day>/input
# byte for byte, or 404 where there is none; a request without that cookie gets 400.
import os, re, sys
from http.server import BaseHTTPRequestHandler, HTTPServer

port, token, folder = int(sys.argv[1]), sys.argv[2], sys.argv[3]

class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        cookies = [c.strip() for c in self.headers.get("Cookie", "").split(";")]
        if "session=" + token not in cookies:
            return self.send_error(400)
        m = re.fullmatch(r"/(\d+)/day/(\d+)/input", self.path)
        file = m and os.path.join(folder, m[1], "day", m[2], "input")
        if not file or not os.path.isfile(file):
            return self.send_error(404)
        with open(file, "rb") as f:
            body = f.read()
        self.send_response(200)
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

HTTPServer(("127.0.0.1", port), Handler).serve_forever()
