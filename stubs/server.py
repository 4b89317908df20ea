#!/usr/bin/env python3
# Stands in for the maker's feed-cache relay (my.feedcache.example) and product site
# (www.product-site.example), which cannot be had. The program reaches it as its HTTP proxy.
# - relay: GET /id<32 characters>/<host/path> fetches http://<host/path> and returns it as is when it
#   is an RSS 2.0, Atom or RSS 1.0 document, else an RSS 2.0 document whose one item tells the failure.
# - product site: /WebServices/Service.asmx goes to webservice.handle (stubs/webservice.py), any other
#   path is a file from the site folder (default stubs/site/).
# - any other host: the request is forwarded (never through a proxy) and its answer returned.
# Usage: python3 stubs/server.py PORT [--site DIR]
import mimetypes, os, re, sys, urllib.error, urllib.request
import xml.etree.ElementTree as ET
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import urlsplit
from xml.sax.saxutils import escape

RELAY, SITE = "my.feedcache.example", "www.product-site.example"
SERVICE_PATH = "/WebServices/Service.asmx"
SITE_DIR = os.path.join(os.path.dirname(os.path.abspath(__file__)), "site")
HOP = {"connection", "proxy-connection", "keep-alive", "proxy-authorization", "transfer-encoding", "host", "te", "upgrade", "expect"}


class NoRedirect(urllib.request.HTTPRedirectHandler):
    def redirect_request(self, *args):
        return None  # a forwarded redirect goes back to the program as it is


DIRECT = urllib.request.build_opener(urllib.request.ProxyHandler({}))
FORWARD = urllib.request.build_opener(urllib.request.ProxyHandler({}), NoRedirect)  # the relay uses DIRECT


def fetch(opener, method, url, headers, body):
    """Asks the host itself; answers (status, headers, body), status 502 when it cannot be reached."""
    req = urllib.request.Request(url, data=body or None, method=method,
                                 headers={k: v for k, v in headers.items() if k.lower() not in HOP})
    try:
        with opener.open(req, timeout=60) as r:
            return r.status, dict(r.headers), r.read()
    except urllib.error.HTTPError as e:
        return e.code, dict(e.headers), e.read()
    except Exception as e:
        return 502, {"Content-Type": "text/plain"}, str(e).encode()


def relay_error(title):
    doc = ('<?xml version="1.0" encoding="us-ascii"?>\n<rss version="2.0"><channel><title>RSScache</title>'
           '<link>http://%s/</link><description>Feed cache</description><item><title>%s</title>'
           '<link>http://%s/</link><description>%s</description></item></channel></rss>\n'
           % (RELAY, escape(title), RELAY, escape(title)))
    return 200, {"Content-Type": "text/xml"}, doc.encode("ascii")


def relay(path):
    m = re.match(r"^/id[^/]{32}/(.+)$", path)
    if not m:
        return relay_error("RSScache Service Error")
    url = "http://" + m.group(1)
    status, headers, body = route("GET", url, {}, b"", DIRECT)
    if status >= 400:
        return relay_error("Problem Accessing This Feed")
    try:
        tag = ET.fromstring(body).tag
    except ET.ParseError:
        tag = ""
    if tag.rsplit("}", 1)[-1] not in ("rss", "feed", "RDF"):
        return relay_error("Feed Format Is Not Supported")
    return 200, {"Content-Type": headers.get("Content-Type", "text/xml")}, body


def site(method, path, headers, body):
    if urlsplit(path).path == SERVICE_PATH:
        try:
            import webservice  # written apart; the server runs without it
        except ImportError:
            return 503, {"Content-Type": "text/plain"}, b"web service stand-in missing"
        return webservice.handle(method, path, headers, body)
    name = os.path.normpath(os.path.join(SITE_DIR, urlsplit(path).path.lstrip("/")))
    if not name.startswith(os.path.join(SITE_DIR, "")) or not os.path.isfile(name):
        return 404, {"Content-Type": "text/plain"}, b"not found"
    with open(name, "rb") as f:
        data = f.read()
    return 200, {"Content-Type": mimetypes.guess_type(name)[0] or "application/octet-stream"}, data


def route(method, url, headers, body, opener=FORWARD):
    """url is absolute (http://host/path); the stood-in hosts are answered here, others over the network."""
    parts = urlsplit(url)
    path = (parts.path or "/") + ("?" + parts.query if parts.query else "")
    host = (parts.hostname or "").lower()
    if host == RELAY:
        return relay(path)
    if host == SITE:
        return site(method, path, headers, body)
    return fetch(opener, method, url, headers, body)


class Handler(BaseHTTPRequestHandler):
    def answer(self):
        length = int(self.headers.get("Content-Length") or 0)
        body = self.rfile.read(length) if length else b""
        url = self.path if "://" in self.path else "http://" + SITE + self.path
        status, headers, data = route(self.command, url, self.headers, body)
        self.send_response_only(status)  # the answer's own Server and Date headers are kept
        self.log_request(status)
        for k, v in headers.items():
            if k.lower() not in HOP and (k.lower() != "content-length" or self.command == "HEAD"):
                self.send_header(k, v)
        if self.command != "HEAD":
            self.send_header("Content-Length", str(len(data)))
        self.send_header("Connection", "close")
        self.end_headers()
        if self.command != "HEAD":
            self.wfile.write(data)

    do_GET = do_POST = do_HEAD = answer


if __name__ == "__main__":
    if "--site" in sys.argv:
        SITE_DIR = os.path.abspath(sys.argv[sys.argv.index("--site") + 1])
    ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1])), Handler).serve_forever()
