#!/usr/bin/env python3
# Stands in for heifapi.exe, the HEIC studio's local HEIF server (started by HeicStudioHttpStartServer with
# "--urls http://host:port"). Real work by libheif's tools (heif-info, heif-convert) and ImageMagick:
#   GET /api/whisper/version          -> "heifapi <libheif version>" (alive check)
#   GET /api/heif/info?path=P         -> heif-info's text for P (400 when P is no HEIF image)
#   GET /api/heif/convert?path=P&ext=E -> path of P converted to E in the temp folder (400 when it fails)
import os, re, subprocess, sys, tempfile, uuid
from http.server import ThreadingHTTPServer, BaseHTTPRequestHandler
from urllib.parse import urlparse, parse_qs

def run(args):
    p = subprocess.run(args, capture_output=True, text=True)
    return p.returncode, p.stdout + p.stderr

class Handler(BaseHTTPRequestHandler):
    def log_message(self, *a): pass
    def reply(self, code, text):
        body = text.encode("utf-8")
        self.send_response(code)
        self.send_header("Content-Type", "text/plain; charset=utf-8")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)
    def do_GET(self):
        u = urlparse(self.path)
        q = {k: v[0] for k, v in parse_qs(u.query).items()}
        path = q.get("path", "")
        if u.path == "/api/whisper/version":
            code, out = run(["heif-info", "--help"])
            m = re.search(r"libheif version:\s*(\S+)", out)
            return self.reply(200, "heifapi libheif " + (m.group(1) if m else "unknown"))
        if u.path == "/api/heif/info":
            code, out = run(["heif-info", path]) if os.path.isfile(path) else (1, "no such file")
            return self.reply(200 if code == 0 else 400, out if code == 0 else "")
        if u.path == "/api/heif/convert":
            ext = q.get("ext", "jpg").strip(".").lower() or "jpg"
            if not os.path.isfile(path):
                return self.reply(400, "")
            out_dir = os.path.join(tempfile.gettempdir(), "heifapi", uuid.uuid4().hex)
            os.makedirs(out_dir)
            target = os.path.join(out_dir, os.path.splitext(os.path.basename(path))[0] + "." + ext)
            if ext in ("jpg", "jpeg", "png"):
                code, _ = run(["heif-convert", path, target])
            else:  # heif-convert writes jpg/png only: go through png for the other formats
                mid = os.path.join(out_dir, "page.png")
                code, _ = run(["heif-convert", path, mid])
                if code == 0:
                    code, _ = run(["/usr/bin/convert", mid, target])
                    os.remove(mid)
            ok = code == 0 and os.path.isfile(target)
            return self.reply(200 if ok else 400, target if ok else "")
        self.reply(404, "")

url = sys.argv[sys.argv.index("--urls") + 1] if "--urls" in sys.argv else "http://localhost:5107"
h = urlparse(url)
ThreadingHTTPServer((h.hostname, h.port), Handler).serve_forever()
