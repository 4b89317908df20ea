# Stands in for the maker's SOAP web service (http://www.product-site.example/WebServices/Service.asmx),
# which cannot be had. stubs/server.py calls handle() for that path.
# - CheckUpdate(product, version): from the products file (default stubs/data/products.xml, else $NI3P_PRODUCTS).
# - FindFeeds(type, keyword, lastIdFeed): from the feeds file (default stubs/data/feeds.xml, else $NI3P_FEEDS),
#   a page of at most 20 feeds.
# It reads the gzip-compressed SOAP 1.1 envelope (document/literal) that the program's GZipSoapExtension
# sends and answers one compressed the same way; a request that is not gzip-compressed is refused with 400.
import gzip, os, re
import xml.etree.ElementTree as ET
from xml.sax.saxutils import escape

NS = "http://www.product-site.example/"
SOAP = "http://schemas.xmlsoap.org/soap/envelope/"
DATA = os.path.join(os.path.dirname(os.path.abspath(__file__)), "data")
PAGE = 20


def version_key(v):
    """'3.0' > '3.0b3' > '3.0b2' > '2.9': numbers compared as numbers, a letter suffix is a pre-release."""
    m = re.match(r"^([\d.]*)(.*)$", v.strip())
    nums = [int(n) for n in m.group(1).split(".") if n]
    while nums and nums[-1] == 0:
        nums.pop()
    pre = re.match(r"^([A-Za-z]*)(\d*)", m.group(2))
    return (nums, 0, pre.group(1).lower(), int(pre.group(2) or 0)) if m.group(2) else (nums, 1, "", 0)


def load(env, name):
    return ET.parse(os.environ.get(env) or os.path.join(DATA, name)).getroot()


def check_update(args):
    product, version = args.get("product", ""), args.get("version", "")
    for p in load("NI3P_PRODUCTS", "products.xml").iter("product"):
        if p.get("tag") == product:
            latest = p.get("latestVersion")
            return ("<NewerVersionAvailable>%s</NewerVersionAvailable><Product>%s</Product>"
                    "<LatestVersion>%s</LatestVersion><FileDownloadUrl>%s</FileDownloadUrl>"
                    "<WebDownloadPage>%s</WebDownloadPage><ErrorCode>NoError</ErrorCode>"
                    % (str(version_key(latest) > version_key(version)).lower(), escape(product), escape(latest),
                       escape(p.get("fileDownloadUrl", "")), escape(p.get("webDownloadPage", ""))))
    return ("<NewerVersionAvailable>false</NewerVersionAvailable><Product>%s</Product>"
            "<ErrorCode>UnknownProduct</ErrorCode>" % escape(product))


def find_feeds(args):
    feeds = list(load("NI3P_FEEDS", "feeds.xml").iter("feed"))
    kind, keyword = args.get("type", ""), args.get("keyword", "").lower()
    newest = sorted(feeds, key=lambda f: (f.get("added"), int(f.get("id"))), reverse=True)
    if kind == "LatestAdded":
        found = newest
    elif kind == "SearchByKeyword":
        found = [f for f in newest if keyword in (f.findtext("title", "") + "\n" + f.findtext("description", "")).lower()]
    elif kind == "LatestAddedSinceId":
        last = int(args.get("lastIdFeed") or 0)
        found = sorted((f for f in feeds if int(f.get("id")) > last), key=lambda f: int(f.get("id")))
    elif kind == "MostPopular":
        found = sorted(feeds, key=lambda f: int(f.get("subscribers", 0)), reverse=True)
    else:
        raise ValueError("unknown search type " + kind)
    items = "".join("<Feed><ID>%s</ID><Title>%s</Title><Url>%s</Url><SiteUrl>%s</SiteUrl><Description>%s</Description></Feed>"
                    % (f.get("id"), escape(f.findtext("title", "")), escape(f.findtext("url", "")),
                       escape(f.findtext("siteUrl", "")), escape(f.findtext("description", ""))) for f in found[:PAGE])
    return "<FeedList>%s</FeedList><ErrorCode>NoError</ErrorCode>" % items


METHODS = {"CheckUpdate": check_update, "FindFeeds": find_feeds}


def envelope(body):
    xml = ('<?xml version="1.0" encoding="utf-8"?><soap:Envelope xmlns:soap="%s" '
           'xmlns:xsi="http://www.w3.org/2001/XMLSchema-instance" xmlns:xsd="http://www.w3.org/2001/XMLSchema">'
           '<soap:Body>%s</soap:Body></soap:Envelope>' % (SOAP, body))
    return gzip.compress(xml.encode("utf-8"))


def handle(method, path, headers, body):
    if method != "POST" or body[:2] != b"\x1f\x8b":
        return 400, {"Content-Type": "text/plain"}, b"a gzip-compressed SOAP request is expected"
    xml_headers = {"Content-Type": "text/xml; charset=utf-8"}
    try:
        call = ET.fromstring(gzip.decompress(body)).find("{%s}Body" % SOAP)[0]
        name = call.tag.replace("{%s}" % NS, "")
        args = {c.tag.replace("{%s}" % NS, ""): c.text or "" for c in call}
        result = METHODS[name](args)
    except Exception as e:
        fault = "<soap:Fault><faultcode>soap:Client</faultcode><faultstring>%s</faultstring></soap:Fault>" % escape(repr(e))
        return 500, xml_headers, envelope(fault)
    return 200, xml_headers, envelope('<%sResponse xmlns="%s"><%sResult>%s</%sResult></%sResponse>'
                                      % (name, NS, name, result, name, name))
