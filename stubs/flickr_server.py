#!/usr/bin/env python3
"""Stands in for Flickr's XML-RPC service (api.flickr.com/services/xmlrpc/) for SearchFlickr.

    python3 stubs/flickr_server.py --port N [--api-key K]

Binds 127.0.0.1. XML-RPC at any path answers flickr.test.echo and flickr.photos.search over its own
small photo list; GET /photos/<id>_<secret>_<size>.png serves a small generated image. A missing key,
or one other than K when --api-key is given, gets fault 100 "Invalid API Key".
"""
import argparse
import math
import struct
import zlib
from xml.sax.saxutils import escape, quoteattr
from xmlrpc.client import Fault
from xmlrpc.server import SimpleXMLRPCRequestHandler, SimpleXMLRPCServer

# id, owner, owner name, title, tags, license (Flickr numbers: 0 all rights reserved, 3 by-nc-nd, 4 by,
# 6 by-nd, 7 no known restrictions)
PHOTOS = [
    ("5101", "10001@N01", "Ana", "Red car at the harbour", "car red harbour", 3),
    ("5102", "10001@N01", "Ana", "Blue boat", "boat blue harbour sea", 6),
    ("5103", "10002@N01", "Ben", "Old red tractor", "tractor red farm", 7),
    ("5104", "10002@N01", "Ben", "Sunset over the sea", "sunset sea sky", 4),
    ("5105", "10003@N01", "Cleo", "Vintage car show", "car vintage show", 0),
    ("5106", "10003@N01", "Cleo", "Mountain lake", "lake mountain water", 7),
    ("5107", "10004@N01", "Dev", "Red roses", "flower rose red garden", 6),
    ("5108", "10004@N01", "Dev", "City at night", "city night lights", 3),
    ("5109", "10005@N01", "Eli", "Sports car in the rain", "car rain street", 7),
    ("5110", "10005@N01", "Eli", "Forest path", "forest path trees", 0),
]
SIZES = {"url_t": "t", "url_s": "m", "url_m": "z", "url_o": "o"}
PIXELS = {"t": 100, "m": 240, "z": 640, "o": 1024}


def secret(photo_id):
    return "%08x" % zlib.crc32(photo_id.encode())


def png(photo_id, size):
    """A small one-colour PNG, its colour taken from the photo id, a tenth of the size's width."""
    side = max(PIXELS[size] // 10, 1)
    rgb = struct.pack(">I", zlib.crc32(photo_id.encode()))[:3]
    raw = (b"\0" + rgb * side) * side

    def chunk(kind, data):
        return struct.pack(">I", len(data)) + kind + data + struct.pack(">I", zlib.crc32(kind + data))

    return (b"\x89PNG\r\n\x1a\n" + chunk(b"IHDR", struct.pack(">IIBBBBB", side, side, 8, 2, 0, 0, 0))
            + chunk(b"IDAT", zlib.compress(raw)) + chunk(b"IEND", b""))


class Handler(SimpleXMLRPCRequestHandler):
    rpc_paths = ()  # any path

    def do_GET(self):
        name = self.path.rsplit("/", 1)[-1]
        parts = name[:-4].split("_") if name.endswith(".png") else []
        if len(parts) != 3 or parts[2] not in PIXELS or parts[1] != secret(parts[0]) \
                or parts[0] not in [p[0] for p in PHOTOS]:
            self.send_error(404)
            return
        body = png(parts[0], parts[2])
        self.send_response(200)
        self.send_header("Content-Type", "image/png")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)


def main():
    parser = argparse.ArgumentParser()
    parser.add_argument("--port", type=int, required=True)
    parser.add_argument("--api-key")
    args = parser.parse_args()
    base = "http://127.0.0.1:%d/photos/" % args.port

    def check_key(params):
        key = params.get("api_key")
        if not key or (args.api_key is not None and key != args.api_key):
            raise Fault(100, "Invalid API Key (Key not found)")

    def echo(params):
        check_key(params)
        # One root element: the caller loads the string as an XML document.
        items = [("method", "flickr.test.echo")] + sorted(params.items())
        return "<echo>%s</echo>" % "".join("<%s>%s</%s>" % (k, escape(str(v)), k) for k, v in items)

    def search(params):
        check_key(params)
        words = str(params.get("text", "")).lower().split()
        licenses = [int(x) for x in str(params.get("license", "")).split(",") if x.strip()]
        extras = [x.strip() for x in str(params.get("extras", "")).split(",")]
        found = [p for p in PHOTOS
                 if set(words) <= set((p[3] + " " + p[4]).lower().split())
                 and (not licenses or p[5] in licenses)]
        page = max(int(params.get("page", 1) or 1), 1)
        per_page = int(params.get("per_page", 100) or 100)
        per_page = min(per_page if per_page > 0 else 100, 500)
        rows = []
        for p in found[(page - 1) * per_page: page * per_page]:
            attrs = {"id": p[0], "owner": p[1], "secret": secret(p[0]), "server": "65535", "farm": "66",
                     "title": p[3], "ispublic": "1", "isfriend": "0", "isfamily": "0"}
            if "license" in extras:
                attrs["license"] = str(p[5])
            if "owner_name" in extras:
                attrs["ownername"] = p[2]
            for extra, size in SIZES.items():
                if extra in extras:
                    attrs[extra] = "%s%s_%s_%s.png" % (base, p[0], secret(p[0]), size)
            rows.append("<photo %s />" % " ".join("%s=%s" % (k, quoteattr(v)) for k, v in attrs.items()))
        return '<photos page="%d" pages="%d" perpage="%d" total="%d">%s</photos>' % (
            page, math.ceil(len(found) / per_page), per_page, len(found), "".join(rows))

    server = SimpleXMLRPCServer(("127.0.0.1", args.port), Handler, logRequests=False)
    server.register_function(echo, "flickr.test.echo")
    server.register_function(search, "flickr.photos.search")
    server.serve_forever()


if __name__ == "__main__":
    main()
