#!/usr/bin/env python3
"""Stand-in for the game's download station web site (www.auran.com), which cannot be reached
from here. It is used as the program's HTTP proxy (http_proxy=http://127.0.0.1:PORT), so the
addresses the program names stay as they are. Every page is made from assets.json and the
request, in the markup the program's parser reads, as Internet Explorer hands a page over:
upper-case tags and CRLF line ends.

Usage: dls_site.py PORT [DATA_FILE]
"""
import html
import json
import os
import re
import struct
import sys
import zlib
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import urlsplit

DATA_FILE = os.path.join(os.path.dirname(os.path.abspath(__file__)), "assets.json")
SEPARATOR = '<IMG height=2 src="images/line.gif" width="90%" border=0>'


def load_data(path):
    with open(path, encoding="utf-8") as f:
        return json.load(f)


def query_values(query):
    """Query values left as sent: the KUID lists use '%20' and '%' as separators."""
    values = {}
    for part in query.split("&"):
        name, _, value = part.partition("=")
        values[name] = value
    return values


def normalize_kuid(text):
    text = text.strip().strip("<>").lower()
    return text[5:] if text.startswith("kuid:") else text


def criteria(value):
    return [normalize_kuid(k) for k in re.split(r"%20|%|\+|\s", value) if k.strip()]


def ftp_url(data, asset):
    ftp = data["ftp"]
    return "ftp://%s:%s@%s%s" % (ftp["user"], ftp["password"], ftp["host"], asset["ftp_path"])


def page(title, body):
    return ("<HTML><HEAD><TITLE>%s</TITLE></HEAD>\r\n<BODY>\r\n%s\r\n</BODY></HTML>"
            % (html.escape(title), body))


def asset_table(data, asset):
    e = html.escape
    rows = ['<TABLE height=183 cellSpacing=0 cellPadding=0 width=243 border=0>',
            '<TR><TD colSpan=2><FONT size=3><B>%s</B></FONT></TD></TR>' % e(asset["name"]),
            '<TR><TD colSpan=2><IMG height=120 src="..%s" width=160 border=0></TD></TR>' % asset["picture"]]
    for label, key in (("Type", "type"), ("Downloaded", "downloads"), ("File Size", "size"),
                       ("File Type", "file_type"), ("Created by", "author"), ("Date", "date"),
                       ("Version", "version"), ("KUID", "kuid")):
        rows.append('<TR><TD><B>%s:</B></TD>\r\n<TD>%s</TD></TR>' % (label, e(asset[key])))
    rows.append('<TR><TD colSpan=2><B>Description:</B><BR>%s</TD></TR>' % asset["description"])
    rows.append('<TR><TD colSpan=2><B>FTP Location: (for FTP users)</B>%s </TD></TR>' % e(asset["ftp_path"]))
    if any(asset["id"] in p["members"] for p in data["packs"]):
        rows.append('<TR><TD colSpan=2><A href="/TRS2004/DLS_listassetpacks.php?AssetID=%d">Part of a pack</A></TD></TR>'
                    % asset["id"])
    rows.append('</TABLE>')
    return "\r\n".join(rows)


def home_page(data, query):
    found = query_values(query).get("SearchCriteria")
    if found is not None:
        wanted = criteria(found)
        tables = [asset_table(data, a) + "\r\n" + SEPARATOR for a in data["assets"]
                  if normalize_kuid(a["kuid"]) in wanted]
        return page("Download Station - Search", "\r\n".join(tables) or "<P>No assets found.</P>")
    links = ['<TR><TD><A onclick=\'window.open("DLS_downloadasset.php?DownloadID=%d","ViewAsset",'
             '"width=640,height=600,scrollbars=yes")\' href="#" ,>%s</A></TD></TR>'
             % (a["id"], html.escape(a["name"])) for a in data["assets"]]
    return page("Download Station", "<TABLE>\r\n%s\r\n</TABLE>" % "\r\n".join(links))


def download_page(data, query):
    wanted = query_values(query).get("DownloadID", "")
    asset = next((a for a in data["assets"] if str(a["id"]) == wanted), None)
    ftp = data["ftp"]
    account = ("<P><B>FTP Host Address:</B> %s<BR>\r\n<B>FTP site Username:</B> %s<BR>\r\n"
               "<B>FTP site Password:</B> %s<BR></P>" % (ftp["host"], ftp["user"], ftp["password"]))
    body = asset_table(data, asset) if asset else "<P>This asset is not available.</P>"
    return page(asset["name"] if asset else "Download Station", body + "\r\n" + account)


def pack_list_page(data, query):
    wanted = query_values(query).get("AssetID", "")
    links = ['<A alt="GET(%s)" target="_blank" href="trainz://install-pack/%d"><IMG src="images/pack_download_button.gif" border=0></A> %s'
             % (html.escape(p["name"]), p["number"], html.escape(p["name"]))
             for p in data["packs"] if wanted.isdigit() and int(wanted) in p["members"]]
    return page("Asset Packs", "<BR>\r\n".join(links) or "<P>This asset is in no pack.</P>")


def search_text_page(data, query):
    values = query_values(query)
    by_kuid = {normalize_kuid(a["kuid"]): a for a in data["assets"]}
    listed = []
    if values.get("textsearchID") == "5":
        numbers = criteria(values.get("SearchCriteria", ""))
        for pack in data["packs"]:
            if str(pack["number"]) in numbers:
                listed += [a for a in data["assets"] if a["id"] in pack["members"]]
    else:
        level = int(values.get("DependencyLevel", "0") or 0)
        todo = [by_kuid[k] for k in criteria(values.get("SearchCriteria", "")) if k in by_kuid]
        depth = 0
        while todo:
            listed += [a for a in todo if a not in listed]
            if depth >= level:
                break
            depth += 1
            todo = [by_kuid[normalize_kuid(k)] for a in todo for k in a["depends"]
                    if normalize_kuid(k) in by_kuid and by_kuid[normalize_kuid(k)] not in listed]
    lines = ['%s { %s asset-name "%s" }' % (html.escape(a["kuid"]), ftp_url(data, a), html.escape(a["name"]))
             for a in listed]
    return page("Search", "<PRE>\r\n%s\r\n</PRE>" % "\r\n".join(lines))


def settings_page(data, query):
    rows = ["<TR><TD>%s</TD><TD>%s</TD></TR>" % (html.escape(k.replace("_", " ")), html.escape(v))
            for k, v in data["search_settings"].items()]
    return page("Download Station Settings",
                "<H3>Download search settings</H3>\r\n<TABLE>\r\n%s\r\n</TABLE>" % "\r\n".join(rows))


def blank_png(width=160, height=120):
    """A blank (white) placeholder picture."""
    def chunk(kind, payload):
        return (struct.pack(">I", len(payload)) + kind + payload
                + struct.pack(">I", zlib.crc32(kind + payload) & 0xffffffff))
    raw = b"".join(b"\x00" + b"\xff" * (width * 3) for _ in range(height))
    return (b"\x89PNG\r\n\x1a\n" + chunk(b"IHDR", struct.pack(">IIBBBBB", width, height, 8, 2, 0, 0, 0))
            + chunk(b"IDAT", zlib.compress(raw)) + chunk(b"IEND", b""))


PAGES = {
    "/trs2004/dls.php": home_page,
    "/trs2004/dls_downloadasset.php": download_page,
    "/trs2004/dls_listassetpacks.php": pack_list_page,
    "/trainz/dlst_search_text.php": search_text_page,
    "/planetauran/download_settings.htm": settings_page,
}


class Handler(BaseHTTPRequestHandler):
    data_file = DATA_FILE

    def do_GET(self):
        parts = urlsplit(self.path)
        path = parts.path.lower()
        if path.startswith("/images/"):
            self.reply(200, "image/png", blank_png())
        elif path in PAGES:
            text = PAGES[path](load_data(self.data_file), parts.query)
            self.reply(200, "text/html; charset=utf-8", text.encode("utf-8"))
        else:
            self.reply(404, "text/html; charset=utf-8",
                       page("Not found", "The page %s was not found." % html.escape(self.path)).encode("utf-8"))

    def reply(self, status, kind, body):
        self.send_response(status)
        self.send_header("Content-Type", kind)
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)


def main():
    port = int(sys.argv[1]) if len(sys.argv) > 1 else 8800
    if len(sys.argv) > 2:
        Handler.data_file = sys.argv[2]
    ThreadingHTTPServer(("127.0.0.1", port), Handler).serve_forever()


if __name__ == "__main__":
    main()
