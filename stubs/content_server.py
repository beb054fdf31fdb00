#!/usr/bin/env python3
"""Stands in for the online content service behind TelvoRo's DigitalAssetManager (SearchOnline).

    python3 stubs/content_server.py --port N

Binds 127.0.0.1 and holds a small catalogue of its own: a category tree, assets with file versions,
one signed-in user's favourites, votes, hidden and flagged assets. Answers (XML unless said otherwise):
  GET /categories                      the tree: <nodes><node name categoryId label_<lang> ...>
  GET /search?q&sort&content&start&count[&action][&filter=key:value ...]
                                       <results total="N"><asset><version><v k="key" [lang]>..</v>
  GET /asset?id=ID                     the same for one asset (total 0 when unknown)
  GET /refresh?url=U                   text: U with a new sessionKey (unchanged when not ours)
  GET /files/<id>/<version>/<name>, /images/<kind>/<id>.png   need a live sessionKey
q is the query text OnlineSearch and SearchCriteriaBuilder build: field:value terms (keywords_<lang>,
titles_<lang>, asset_type, sub_type, template_type, template_industry, folder) or bare values, '...'
phrases, * and ? wildcards, AND/OR/NOT (NOT > AND > OR; adjacent operands AND) and parentheses.
Searches leave out the user's hidden assets. An asset the user is not entitled to hands out a
watermarked proxy as its assetURL; its file answers 403.
"""
import argparse
import re
import secrets
import struct
import time
import uuid
import zlib
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, quote, urlencode, urlsplit, urlunsplit
from xml.etree import ElementTree as ET

# asset_type / sub_type text -> the number sent as assetType / assetSubType (Providers.AssetType /
# AssetSubType values in Providers/AssetTypes.cs).
ASSET_TYPES = {"bitmap": 4, "vector": 5, "powerclip_frame": 5, "text_frame": 5, "photoobject": 7, "template": 8,
               "fill": 9, "font": 10, "patternbitmap": 11, "patternvector": 12, "imagelist": 13, "framebitmap": 14,
               "app": 16, "extension": 17, "plugin": 18, "contentpack": 20, "plan": 21, "adspace": 22, "other": 28}
SUB_TYPES = {"": 0, "bitmap-tiles": 1, "vector-tiles": 2, "fountain": 3, "generic": 4, "vsta": 5, "vba": 6,
             "cpg": 7, "addon": 8, "plugin": 9, "other": 10, "fontpack": 11, "themepack": 12, "templatepack": 13}
ACTIONS = {1: "favorite", 2: "upvote", 3: "downvote", 4: "hidden", 5: "flagged"}  # TelvoRo.UserAction
KEY_LIFETIME = 3600  # seconds a sessionKey stays valid

# categoryId, name, label_de, children
TREE = (1, "Root", "Inhalte", [
    (2, "Clipart", "Clipart", [(5, "Animals", "Tiere", []), (6, "Transport", "Verkehr", [])]),
    (3, "Photos", "Fotos", []), (4, "Fills", "Füllungen", []),
    (7, "Templates", "Vorlagen", []), (8, "Fonts", "Schriften", [])])

# id, type, sub type, folder, premium, entitled, added, owner, downloads, favourites, net rating,
# titles {lang: title}, keywords {lang: [..]}, versions [(fileVersion, fileName)], template fields
def A(i, t, st, folder, prem, ent, added, owner, dl, fav, net, en, de, kw_en, kw_de, versions, **tpl):
    return dict(id=i, type=t, sub=st, folder=folder, premium=prem, entitled=ent, added=added, owner=owner,
                downloads=dl, favorites=fav, rating=net, titles={"en": en, "de": de},
                keywords={"en": kw_en.split(), "de": kw_de.split()}, versions=versions, template=tpl)

ASSETS = [
    A(1001, "vector", "", "Root\\Clipart\\Transport", False, True, "2023-05-02T10:00:00", "studio", 120, 14, 9,
      "Red car", "Rotes Auto", "car red vehicle", "auto rot fahrzeug", [(1500.0, "red_car_v15.cdr"), (1700.0, "red_car.cdr")]),
    A(1002, "vector", "", "Root\\Clipart\\Transport", True, True, "2024-01-15T09:30:00", "studio", 40, 8, 6,
      "Blue bicycle", "Blaues Fahrrad", "bicycle blue bike", "fahrrad blau", [(1700.0, "blue_bicycle.cdr")]),
    A(1003, "vector", "", "Root\\Clipart\\Animals", True, False, "2024-03-20T14:00:00", "studio", 75, 20, 15,
      "Sleeping cat", "Schlafende Katze", "cat animal pet", "katze tier", [(1800.0, "sleeping_cat.cdr")]),
    A(1004, "bitmap", "", "Root\\Clipart\\Animals", False, True, "2022-11-11T08:00:00", "ana", 300, 30, 21,
      "Brown dog", "Brauner Hund", "dog animal pet brown", "hund tier braun", [(1.0, "brown_dog.png")]),
    A(1005, "bitmap", "", "Root\\Photos", True, False, "2024-06-01T12:00:00", "ben", 10, 1, -3,
      "Mountain lake", "Bergsee", "lake mountain water", "see berg wasser", [(1.0, "mountain_lake.jpg")]),
    A(1006, "photoobject", "", "Root\\Photos", False, True, "2023-09-09T16:45:00", "me", 55, 5, 4,
      "Red apple", "Roter Apfel", "apple red fruit", "apfel rot obst", [(1600.0, "red_apple.cpt")]),
    A(1007, "fill", "bitmap-tiles", "Root\\Fills", False, True, "2021-04-04T10:10:00", "studio", 500, 12, 11,
      "Brick wall", "Ziegelmauer", "brick wall red", "ziegel mauer rot", [(1.0, "brick_wall_v1.fill"), (2.0, "brick_wall.fill")]),
    A(1008, "fill", "fountain", "Root\\Fills", True, True, "2024-02-02T11:00:00", "studio", 90, 9, 7,
      "Sunset gradient", "Abendrot Verlauf", "sunset gradient orange", "abendrot verlauf orange", [(1.0, "sunset.fill")]),
    A(1009, "template", "", "Root\\Templates", False, True, "2023-01-20T13:00:00", "studio", 210, 25, 18,
      "Business card", "Visitenkarte", "card business", "karte visitenkarte", [(1700.0, "business_card_v17.cdt"), (1900.0, "business_card.cdt")],
      numPages=2, pageDimensions="3.5 x 2 in", pageSizeName="Business Card", pageOrientation=1, pageWidth=3.5,
      pageHeight=2.0, templateSided="Double", templateFolds="None", templateIndustry="Real Estate", templateType="Business Card"),
    A(1010, "template", "", "Root\\Templates", True, False, "2024-05-05T15:00:00", "studio", 60, 6, 2,
      "Party flyer", "Party Flyer", "party flyer event", "party flyer feier", [(1900.0, "party_flyer.cdt")],
      numPages=1, pageDimensions="8.5 x 11 in", pageSizeName="Letter", pageOrientation=0, pageWidth=8.5,
      pageHeight=11.0, templateSided="Single", templateFolds="None", templateIndustry="Food and Beverage", templateType="Flyer"),
    A(1011, "font", "", "Root\\Fonts", False, True, "2020-08-08T08:08:00", "studio", 800, 40, 30,
      "Harbor Sans", "Harbor Sans", "font sans", "schrift sans", [(1.0, "HarborSans.ttf")]),
    A(1012, "framebitmap", "", "Root\\Photos", False, True, "2023-12-24T18:00:00", "me", 3, 0, 0,
      "Wooden frame", "Holzrahmen", "frame wood", "rahmen holz", [(1600.0, "wooden_frame.cpt")]),
]
BY_ID = {str(a["id"]): a for a in ASSETS}
USER = {"favorite": {1001, 1004, 1009}, "upvote": {1001, 1007}, "downvote": {1005},
        "hidden": {1012}, "flagged": {1003}}
KEYS = {}  # sessionKey -> expiry time


def session_key():
    key = secrets.token_hex(8)
    KEYS[key] = time.time() + KEY_LIFETIME
    return key


def wildcard(value):
    """Whole-value, case-insensitive match with * (any run) and ? (one character)."""
    rx = re.compile("".join(".*" if c == "*" else "." if c == "?" else re.escape(c) for c in value), re.I | re.S)
    return lambda text: rx.fullmatch(text or "") is not None


def candidates(asset, field):
    """The texts a field:value term is compared with."""
    if field is None:
        return [t for lang in asset["titles"] for t in candidates(asset, "keywords_" + lang) + candidates(asset, "titles_" + lang)]
    kind, _, lang = field.partition("_")
    if kind == "keywords" and lang:
        return asset["keywords"].get(lang, [])
    if kind == "titles" and lang:
        title = asset["titles"].get(lang)
        return [title] + title.split() if title else []
    return {"asset_type": [asset["type"]], "sub_type": [asset["sub"]], "folder": [asset["folder"]],
            "template_type": [asset["template"].get("templateType")],
            "template_industry": [asset["template"].get("templateIndustry")]}.get(field, [])


def term(text):
    field, value = None, text
    m = re.match(r"([A-Za-z_]+):(.*)$", text, re.S)
    if m:
        field, value = m.group(1).lower(), m.group(2)
    if len(value) > 1 and value[0] == value[-1] and value[0] in "'\"":
        value = value[1:-1]
    if field == "folder":
        value = value.replace("/", "\\")
    match = wildcard(value)
    return lambda asset: any(match(c) for c in candidates(asset, field))


def parse(query):
    """Compiles the query text into a predicate over assets (an empty query matches all)."""
    tokens = re.findall(r"""\(|\)|[^\s()'"]*(?:'[^']*'|"[^"]*")|[^\s()]+""", query)
    pos = [0]

    def peek():
        return tokens[pos[0]] if pos[0] < len(tokens) else None

    def take():
        pos[0] += 1
        return tokens[pos[0] - 1]

    def or_():
        parts = [and_()]
        while peek() == "OR":
            take()
            parts.append(and_())
        return lambda a: any(p(a) for p in parts)

    def and_():
        parts = [unary()]
        while peek() not in (None, "OR", ")"):
            if peek() == "AND":
                take()
            parts.append(unary())
        return lambda a: all(p(a) for p in parts)

    def unary():
        token = take() if peek() is not None else None
        if token is None or token in ("AND", "OR", ")"):
            raise ValueError("operand expected at token %d" % pos[0])
        if token == "NOT":
            inner = unary()
            return lambda a: not inner(a)
        if token == "(":
            inner = or_()
            if peek() != ")":
                raise ValueError("')' expected")
            take()
            return inner
        return term(token)

    if not tokens:
        return lambda a: True
    predicate = or_()
    if peek() is not None:
        raise ValueError("unexpected " + peek())
    return predicate


def hotness(asset):
    age_days = (time.time() - time.mktime(time.strptime(asset["added"], "%Y-%m-%dT%H:%M:%S"))) / 86400
    return (asset["downloads"] + 3 * asset["favorites"] + asset["rating"]) / (max(age_days, 0) + 2)


def search(params):
    one = lambda name, default="": params.get(name, [default])[0]
    predicate = parse(one("q"))
    filters = [term(f) for f in params.get("filter", [])]
    content = one("content")
    action = ACTIONS.get(int(one("action", "0")))
    found = [a for a in ASSETS if predicate(a) and all(f(a) for f in filters)
             and (content != "premium" or a["premium"]) and (content != "standard" or not a["premium"])
             and (a["id"] in USER[action] if action else a["id"] not in USER["hidden"])]
    # TelvoRo.SortOrder: Hotness 0, TopRated 1, TimeAdded 2, Downloads 3; highest first, ties by id
    order = {1: lambda a: a["rating"], 2: lambda a: a["added"], 3: lambda a: a["downloads"]}.get(int(one("sort", "0")), hotness)
    found.sort(key=lambda a: (order(a), -a["id"]), reverse=True)
    start = max(int(one("start", "1")), 1)
    return len(found), found[start - 1:start - 1 + int(one("count", "25"))]


class Handler(BaseHTTPRequestHandler):
    def url(self, path, key):
        return "http://%s:%d%s?sessionKey=%s" % (self.server.server_address + (quote(path), key))

    def results(self, total, assets):
        key = session_key()
        root = ET.Element("results", total=str(total))
        for a in assets:
            asset = ET.SubElement(root, "asset")
            img = lambda kind: self.url("/images/%s/%d.png" % (kind, a["id"]), key)
            for number, (version, name) in enumerate(a["versions"], 1):
                file_name = name if a["entitled"] else name.rsplit(".", 1)[0] + ".Watermark.jpg"
                values = dict(assetID=a["id"], assetType=ASSET_TYPES[a["type"]], contentID=uuid.uuid5(uuid.NAMESPACE_URL, str(a["id"])),
                              fileVersion=version, fileName=name, assetURL=self.url("/files/%d/%d/%s" % (a["id"], number, file_name), key),
                              parentFolderID=a["folder"], importDate=a["added"], ownerNickname=a["owner"],
                              smallImageUrl=img("small"), largeImageUrl=img("large"), previewUrl=img("preview"),
                              totalDownloads=a["downloads"], totalFavorites=a["favorites"], netRating=a["rating"],
                              userRating=(a["id"] in USER["upvote"]) - (a["id"] in USER["downvote"]),
                              isEntitled=a["entitled"], isPremium=a["premium"], isUserAsset=a["owner"] == "me",
                              isUserFavorite=a["id"] in USER["favorite"], **a["template"])
                if a["sub"]:
                    values["assetSubType"] = SUB_TYPES[a["sub"]]
                v = ET.SubElement(asset, "version")
                for k, value in values.items():
                    ET.SubElement(v, "v", k=k).text = str(value).lower() if isinstance(value, bool) else str(value)
                for k in ("titles", "keywords"):
                    for lang, text in a[k].items():
                        ET.SubElement(v, "v", k=k, lang=lang).text = ";".join(text) if k == "keywords" else text
        return ET.tostring(root, encoding="utf-8", xml_declaration=True)

    def categories(self):
        key = session_key()

        def node(parent, category):
            cid, name, label_de, children = category
            el = ET.SubElement(parent, "node", name=name, categoryId=str(cid), label_en=name, label_de=label_de,
                               preview_image_url=self.url("/images/category/%d.png" % cid, key),
                               icon_image_url=self.url("/images/icon/%d.png" % cid, key))
            for child in children:
                node(el, child)
        root = ET.Element("nodes")
        node(root, TREE)
        return ET.tostring(root, encoding="utf-8", xml_declaration=True)

    def refresh(self, url):
        parts = urlsplit(url)
        ours = parts.netloc == "%s:%d" % self.server.server_address and parts.path.startswith(("/files/", "/images/"))
        if not ours:
            return url.encode()
        query = {k: v for k, v in parse_qs(parts.query).items() if k != "sessionKey"}
        query["sessionKey"] = [session_key()]
        return urlunsplit(parts._replace(query=urlencode(query, doseq=True))).encode()

    def file(self, path, key):
        """Bytes of a file or image URL, None when unknown; PermissionError without a live key or entitlement."""
        if KEYS.get(key, 0) < time.time():
            raise PermissionError("session key missing or expired")
        m = re.fullmatch(r"/images/(\w+)/(\d+)\.png", path)
        if m:
            return png({"small": 64, "large": 256, "preview": 512}.get(m.group(1), 32), int(m.group(2)))
        m = re.fullmatch(r"/files/(\d+)/(\d+)/([^/]+)", path)
        a = BY_ID.get(m.group(1)) if m else None
        if a is None or not 0 < int(m.group(2)) <= len(a["versions"]):
            return None
        version, name = a["versions"][int(m.group(2)) - 1]
        if m.group(3) == name.rsplit(".", 1)[0] + ".Watermark.jpg":
            return png(512, a["id"])
        if m.group(3) != name:
            return None
        if not a["entitled"]:
            raise PermissionError("not entitled to " + name)
        a["downloads"] += 1
        size = 20000 + a["id"] % 7 * 9000 + int(version) * 100
        return (("%s %s %s\n" % (a["id"], version, name)) * (size // 10 + 1)).encode()[:size]

    def do_GET(self):
        parts = urlsplit(self.path)
        params = parse_qs(parts.query)
        try:
            if parts.path == "/categories":
                self.reply(200, self.categories())
            elif parts.path == "/search":
                self.reply(200, self.results(*search(params)))
            elif parts.path == "/asset":
                a = BY_ID.get(params.get("id", [""])[0])
                self.reply(200, self.results(1 if a else 0, [a] if a else []))
            elif parts.path == "/refresh":
                self.reply(200, self.refresh(params.get("url", [""])[0]), "text/plain; charset=utf-8")
            else:
                data = self.file(parts.path, params.get("sessionKey", [""])[0])
                if data is None:
                    self.reply(404, b"not found", "text/plain")
                else:
                    self.reply(200, data, "image/png" if parts.path.endswith(".png") else "application/octet-stream")
        except PermissionError as e:
            self.reply(403, str(e).encode(), "text/plain")
        except ValueError as e:
            self.reply(400, ("bad request: %s" % e).encode(), "text/plain")

    def reply(self, status, body, content_type="text/xml; charset=utf-8"):
        self.send_response(status)
        self.send_header("Content-Type", content_type)
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def log_message(self, *args):
        pass


def png(size, seed):
    """A square PNG of one colour derived from seed."""
    rgb = bytes(((seed * 67) % 256, (seed * 131) % 256, (seed * 29) % 256))
    raw = b"".join(b"\0" + rgb * size for _ in range(size))
    chunk = lambda kind, data: struct.pack(">I", len(data)) + kind + data + struct.pack(">I", zlib.crc32(kind + data))
    return (b"\x89PNG\r\n\x1a\n" + chunk(b"IHDR", struct.pack(">IIBBBBB", size, size, 8, 2, 0, 0, 0))
            + chunk(b"IDAT", zlib.compress(raw)) + chunk(b"IEND", b""))


def main():
    parser = argparse.ArgumentParser(description=__doc__.splitlines()[0])
    parser.add_argument("--port", type=int, default=8765)
    args = parser.parse_args()
    server = ThreadingHTTPServer(("127.0.0.1", args.port), Handler)
    print("content server on http://127.0.0.1:%d/" % args.port, flush=True)
    server.serve_forever()


if __name__ == "__main__":
    main()
