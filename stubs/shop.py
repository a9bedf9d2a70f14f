#!/usr/bin/env python3
"""Stand-in for the Rakuten shop's site and web service (stdlib only).

Replaces, for the program under test:
  * the item pages  http://item.rakuten.co.jp/<shop>/<item>/  and the shop pages on www.rakuten.co.jp;
  * the basket      https://basket.step.rakuten.co.jp/rms/mall/bs/...;
  * member login    https://grp01.id.rakuten.co.jp/rms/nid/vc (and logout, __event=logout);
  * the order steps https://order.step.rakuten.co.jp/rms/mall/basket/vc?__event=... (delivery address,
    payment and delivery, points, confirmation, order accepted);
  * the affiliate redirector http://hb.afl.rakuten.co.jp/hgc/<id>/?pc=<url> and thumbnail images;
  * the web service http://api.rakuten.co.jp/rws/2.0/rest (GenreSearch, ItemCodeSearch, ItemSearch).
Everything is computed from stubs/data/shop.json. It runs as one HTTP server on 127.0.0.1 that the program
reaches as its HTTP proxy (http_proxy=http://127.0.0.1:18080), so requests carry whole URLs; https URLs arrive
as http. Control URLs on http://stub.local/ (or plain http://127.0.0.1:PORT/): /set, /items, /orders, /reset.
Usage: shop.py [port]   (or STUB_SHOP_PORT; default 18080)
"""
import datetime, html, json, os, secrets, sys, threading
from http.cookies import SimpleCookie
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, quote, unquote_to_bytes, urlsplit
from xml.sax.saxutils import escape as xesc, quoteattr

HERE = os.path.dirname(os.path.abspath(__file__))
DATA = os.path.join(HERE, "data", "shop.json")
STATE = os.environ.get("STUB_STATE", os.path.join(HERE, "data", "state"))
BASKET = "https://basket.step.rakuten.co.jp/rms/mall/bs/"
LOGIN = "https://grp01.id.rakuten.co.jp/rms/nid/vc"
ORDER = "https://order.step.rakuten.co.jp/rms/mall/basket/vc"
COOKIE = "Rz"
GIF = bytes.fromhex("47494638396101000100800000ffffff00000021f90401000000002c00000000010001000002024401003b")
# Windows EUC-JP/Shift_JIS map these bytes to the fullwidth forms; Python's codecs use the other code points.
WIN = {"\uff5e": "\u301c", "\uff0d": "\u2212"}


def tm(s):
    return datetime.datetime.strptime(s, "%Y-%m-%d %H:%M") if s else None


def yen(n):
    return "{:,}円".format(n)


class Store:
    def __init__(self):
        self.lock = threading.RLock()
        self.reset()

    def reset(self):
        with open(DATA, encoding="utf-8") as f:
            self.d = json.load(f)
        self.shops = {s["code"]: s for s in self.d["shops"]}
        self.items = {(i["shop"], i["code"]): i for i in self.d["items"]}
        self.genres = {g["id"]: g for g in self.d["genres"]}
        self.member = self.d["member"]
        self.sessions, self.orders, self.busy = {}, [], 0
        self.save()

    def save(self):
        os.makedirs(STATE, exist_ok=True)
        out = {"items": [dict(key=k[0] + "/" + k[1], stock=i["stock"], price=i["price"], sale=i.get("sale"),
                              status=self.status(i)) for k, i in self.items.items()],
               "points": self.member["points"], "orders": self.orders, "busy": self.busy}
        with open(os.path.join(STATE, "shop-state.json"), "w", encoding="utf-8") as f:
            json.dump(out, f, ensure_ascii=False, indent=1)

    def status(self, it):
        now, (start, end) = datetime.datetime.now(), [tm(t) for t in it.get("sale") or (None, None)]
        if it["stock"] <= 0:
            return "soldout"
        if end and now > end + datetime.timedelta(seconds=59):
            return "ended"
        return "before" if start and now < start else "onsale"

    def by_bid(self, bid, code):
        for s in self.shops.values():
            if s["bid"] == bid and (s["code"], code) in self.items:
                return s, self.items[(s["code"], code)]
        return None, None

    def in_genre(self, it, gid):
        g = it["genre"]
        while g and g != "0":
            if g == gid:
                return True
            g = self.genres[g]["parent"]
        return gid == "0"

    def level(self, gid):
        return 0 if gid == "0" else 1 + self.level(self.genres[gid]["parent"])


store = Store()


class Handler(BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.1"

    # ---------- plumbing ----------
    def do_GET(self):
        self.dispatch(None)

    def do_POST(self):
        n = int(self.headers.get("Content-Length") or 0)
        self.dispatch(self.rfile.read(n) if n else b"")

    def do_CONNECT(self):
        self.reply(501, b"CONNECT not supported; send https URLs as http", "text/plain")

    def dispatch(self, body):
        if self.path.startswith(("http://", "https://")):
            u = urlsplit(self.path)
            self.host, self.upath, self.query = u.hostname or "", u.path or "/", u.query
        else:
            u = urlsplit(self.path)
            self.host, self.upath, self.query = (self.headers.get("Host") or "").split(":")[0], u.path, u.query
        self.cs = store.d.get("charset", "EUC-JP")
        self.q = self.form(self.query.encode("latin-1", "replace"))
        self.f = self.form(body) if body is not None else {}
        self.new_sid = None
        h, p = self.host.lower(), self.upath
        with store.lock:
            if h in ("stub.local", "127.0.0.1", "localhost"):
                return self.control(p)
            if h == "api.rakuten.co.jp" and p.startswith("/rws/"):
                return self.service()
            if h == "hb.afl.rakuten.co.jp" and "pc" in self.q:
                return self.reply(302, b"", "text/html", [("Location", self.q["pc"])])
            if h.endswith("image.rakuten.co.jp"):
                return self.reply(200, GIF, "image/gif")
            if h == "item.rakuten.co.jp":
                return self.item_page(p)
            if h == "www.rakuten.co.jp":
                return self.shop_page(p)
            if h == "basket.step.rakuten.co.jp" and p.startswith("/rms/mall/bs/cartadd"):
                return self.cart_add()
            if h == "basket.step.rakuten.co.jp" and p.startswith("/rms/mall/bs/cart"):
                return self.cart_set() if body is not None else self.cart_page()
            if h.endswith(".id.rakuten.co.jp") and p.startswith("/rms/nid/vc"):
                return self.login()
            if h == "order.step.rakuten.co.jp" and p.startswith("/rms/mall/basket/vc"):
                return self.order_step(body is not None)
        self.reply(404, b"<html><body>404 Not Found</body></html>", "text/html")

    def form(self, raw):
        codec = "cp932" if self.cs.lower().replace("-", "_") in ("shift_jis", "sjis") else "euc_jp"
        q = parse_qs(raw.decode("latin-1"), keep_blank_values=True, encoding="latin-1")
        dec = lambda v: v.encode("latin-1").decode("utf-8" if self.host == "api.rakuten.co.jp" else codec, "replace")
        return {k: dec(v[-1]).replace("\u301c", "\uff5e") for k, v in q.items()}

    def reply(self, code, data, ctype, headers=()):
        self.send_response(code)
        self.send_header("Content-Type", ctype)
        self.send_header("Content-Length", str(len(data)))
        for k, v in headers:
            self.send_header(k, v)
        if self.new_sid:
            self.send_header("Set-Cookie", "%s=%s; Domain=.rakuten.co.jp; Path=/" % (COOKIE, self.new_sid))
        self.end_headers()
        self.wfile.write(data)

    def redirect(self, url):
        self.reply(302, b"", "text/html", [("Location", url)])

    def page(self, title, body):
        text = ('<html><head><meta http-equiv="Content-Type" content="text/html; charset=%s">'
                "<title>%s</title></head><body>\n%s\n</body></html>\n" % (self.cs, html.escape(title, False), body))
        for a, b in WIN.items():
            text = text.replace(a, b)
        codec = "cp932" if self.cs.lower().replace("-", "_") in ("shift_jis", "sjis") else "euc_jp"
        self.reply(200, text.encode(codec, "xmlcharrefreplace"), "text/html; charset=" + self.cs)

    def error(self, msg):
        self.page("エラー", '<p class="error">%s</p>' % html.escape(msg))

    def session(self):
        sid = SimpleCookie(self.headers.get("Cookie") or "").get(COOKIE)
        sid = sid.value if sid else None
        if sid not in store.sessions:
            sid = self.new_sid = secrets.token_hex(8)
            store.sessions[sid] = {"basket": [], "user": None, "checkout": None}
        return store.sessions[sid]

    # ---------- item and shop pages ----------
    def item_page(self, path):
        parts = [x for x in path.split("/") if x]
        it = store.items.get(tuple(parts[:2])) if len(parts) >= 2 else None
        if not it:
            return self.reply(404, "<html><body>ページが見つかりません</body></html>".encode("euc_jp"), "text/html; charset=EUC-JP")
        s, st, e = store.shops[it["shop"]], store.status(it), html.escape
        b = ['<a href="https://www.rakuten.co.jp/%s/">%s</a>' % (s["code"], e(s["name"])),
             '<img src="http://image.rakuten.co.jp/%s/cabinet/%s.gif?shop_url=%s&amp;v=1">' % (s["code"], it["code"], s["code"]),
             '<h1><span class="item_name">%s</span></h1>' % e(it["name"]),
             '商品番号 <span class="item_number">%s</span>' % it["code"],
             '価格 <span class="price">%s(%s)</span> %s' % (yen(it["price"]), "税込" if it["tax_included"] else "税別",
                                                          "送料込" if it["postage_included"] else "送料別")]
        if it.get("sale"):
            f = lambda t: "{0.year}年{0.month}月{0.day}日{0.hour}時{0.minute:02d}分".format(tm(t))
            b.append('<span class="time_sale">販売期間</span> <span class="time_sale">%s～%s</span>' % tuple(map(f, it["sale"])))
        b.append('<span class="soldout_msg">売り切れました</span>' if st == "soldout" else '<span class="rest">残りあと%d個</span>' % it["stock"])
        if st in ("onsale", "before"):
            b.append('<form method="post" action="%scartadd/set">' % BASKET)
            b.append('<input type="hidden" name="shop_bid" value="%s"><input type="hidden" name="item_id" value="%s">' % (s["bid"], it["code"]))
            for o in it.get("options", []):
                val = lambda v: quote(v.encode("euc_jp"))
                if o["type"] == "select":
                    b.append('%s <select name="%s">%s</select>' % (e(o["label"]), o["name"], "".join(
                        '<option value="%s">%s</option>' % (val(v), e(v)) for v in o["values"])))
                else:
                    b.append(e(o["label"]) + " " + "".join(
                        '<input type="radio" name="%s" value="%s" id="%s%d"><label for="%s%d">%s</label>' % (
                            o["name"], val(v), o["name"], n, o["name"], n, e(v)) for n, v in enumerate(o["values"])))
            b.append('個数 <input type="text" name="units" value="1" size="3"> <input type="submit" value="買い物かごに入れる"></form>')
        elif st == "ended":
            b.append("<p>販売期間は終了しました。</p>")
        b.append('<a href="https://susumeru.rakuten.co.jp/?item_id=%s&amp;shop_bid=%s&amp;cid=%s">この商品を友達にすすめる</a>' % (
            it["code"], s["bid"], it["genre"]))
        b.append("<p>%s</p>" % e(it["caption"]))
        self.page("【楽天市場】%s：%s" % (it["name"], s["name"]), "\n".join(b))

    def shop_page(self, path):
        s = store.shops.get(path.strip("/"))
        if not s:
            return self.page(" 楽天市場／Shopping is Entertainment! ", "<p>楽天市場</p>")
        links = ['<li><a href="http://item.rakuten.co.jp/%s/%s/">%s</a> %s</li>' % (s["code"], i["code"], html.escape(i["name"]), yen(i["price"]))
                 for i in store.items.values() if i["shop"] == s["code"]]
        self.page("%s｜楽天市場" % s["name"], "<ul>%s</ul>" % "".join(links))

    # ---------- basket ----------
    def cart_add(self):
        if store.busy > 0:
            store.busy -= 1
            return self.page("お知らせ", "<p>現在、アクセスが集中し、ページを閲覧しにくい状態になっております。</p>")
        sess, f = self.session(), self.f
        s, it = store.by_bid(f.get("shop_bid", ""), f.get("item_id", ""))
        if not it:
            return self.error("商品が見つかりません。")
        st = store.status(it)
        if st != "onsale":
            return self.error({"soldout": "申し訳ございません。売り切れました。", "ended": "販売期間は終了しました。",
                               "before": "販売期間前のため、ご購入いただけません。"}[st])
        try:
            units = int(f.get("units", "1"))
        except ValueError:
            units = 0
        opts = {}
        for o in it.get("options", []):
            v = unquote_to_bytes(f.get(o["name"], "")).decode("euc_jp", "replace").replace("\u301c", "\uff5e")
            if v not in o["values"]:
                return self.error("%sを選択してください。" % o["label"])
            opts[o["label"]] = v
        same = [x for x in sess["basket"] if x["shop"] == s["code"] and x["item"] == it["code"] and x["options"] == opts]
        have = sum(x["units"] for x in sess["basket"] if x["item"] == it["code"] and x["shop"] == s["code"])
        if units < 1 or have + units > it["stock"]:
            return self.error("ご注文数が在庫数(%d個)を超えています。" % it["stock"] if units >= 1 else "個数が正しくありません。")
        if same:
            same[0]["units"] += units
        else:
            sess["basket"].append({"shop": s["code"], "item": it["code"], "units": units, "options": opts})
        self.redirect(BASKET + "cart/?shop_bid=" + s["bid"])

    def lines(self, sess, shop):
        rows, total = [], 0
        for x in sess["basket"]:
            if x["shop"] == shop:
                it = store.items[(x["shop"], x["item"])]
                total += it["price"] * x["units"]
                rows.append("<tr><td>%s %s</td><td>%s</td><td>%d</td></tr>" % (html.escape(it["name"]), html.escape(
                    " ".join("%s:%s" % kv for kv in x["options"].items())), yen(it["price"]), x["units"]))
        return rows, total

    def cart_page(self):
        sess, b = self.session(), []
        for s in store.shops.values():
            rows, total = self.lines(sess, s["code"])
            if rows and self.q.get("shop_bid", s["bid"]) == s["bid"]:
                b.append('<h2>%s</h2><form method="post" action="%scart/set"><input type="hidden" name="shop_bid" value="%s">'
                         "<table>%s</table><p>合計 %s</p>" % (html.escape(s["name"]), BASKET, s["bid"], "".join(rows), yen(total)) +
                         '<input type="submit" name="normal_step" value="ご購入手続き"> '
                         '<input type="submit" name="quick_step" value="かんたん購入"></form>')
        self.page("買い物かご", "\n".join(b) or "<p>買い物かごに商品がありません。</p>")

    def cart_set(self):
        sess = self.session()
        shop = next((s["code"] for s in store.shops.values() if s["bid"] == self.f.get("shop_bid")), None)
        if not shop or not self.lines(sess, shop)[0]:
            return self.error("買い物かごに商品がありません。")
        quick = "quick_step" in self.f
        sess["checkout"] = {"shop": shop, "quick": quick, "payment": None, "delivery": None, "use_point": False,
                            "points": 0, "priority": None, "notes": {}}
        if quick or not sess["user"]:
            return self.redirect(LOGIN + "?__event=login&service_id=order")
        self.redirect(ORDER + "?__event=payment")

    # ---------- login ----------
    def login(self):
        sess = self.session()
        if self.command == "GET" and self.q.get("__event") == "logout":
            sess["user"] = None
            return self.redirect("https://www.rakuten.co.jp/")
        if self.command == "GET":
            return self.page("注文者情報入力", '<form method="post" action="%s"><input type="hidden" name="__event" value="login">'
                             'ユーザID <input type="text" name="u" value=""> パスワード <input type="password" name="p" value="">'
                             ' <input type="submit" name="login_submit" value="次へ"></form>' % LOGIN)
        m = store.member
        if self.f.get("u") != m["user_id"] or self.f.get("p") != m["password"]:
            return self.error("ユーザIDまたはパスワードが正しくありません。")
        sess["user"] = m["user_id"]
        co = sess["checkout"]
        if not co:
            return self.redirect("https://www.rakuten.co.jp/")
        if co["quick"]:
            s = store.shops[co["shop"]]
            co["payment"], co["delivery"] = s["payments"][0], s["deliveries"][0]
            return self.redirect(ORDER + "?__event=confirm")
        self.redirect(ORDER + "?__event=shipping")

    # ---------- order steps ----------
    def order_step(self, post):
        sess = self.session()
        co, ev = sess["checkout"], (self.f if post else self.q).get("__event", "")
        if ev == "accepted" and not post:
            o = next((o for o in store.orders if o["id"] == self.q.get("order") and o["user"] == sess["user"]), None)
            if not o:
                return self.error("ご注文が見つかりません。")
            return self.page("注文受付", "<p>ご注文ありがとうございました。</p><p>受注番号 <span>%s</span></p>" % o["id"])
        if not sess["user"] or not co or not self.lines(sess, co["shop"])[0]:
            return self.error("ご注文手続きの有効期限が切れました。もう一度買い物かごからお手続きください。")
        s = store.shops[co["shop"]]
        form = '<form method="post" action="%s"><input type="hidden" name="__event" value="%s">' % (ORDER, ev)
        if not post:
            if ev == "shipping":
                m = store.member
                return self.page("送付先情報入力", form + "<p>送付先: %s 様 %s</p>" % (html.escape(m["name"]), html.escape(m["address"])) +
                                 '<input type="submit" name="submit" value="次へ"></form>')
            if ev == "payment":
                radio = lambda name, key, labels: "".join(
                    '<input type="radio" name="%s" value="%d" id="%s%d"><label for="%s%d">%s</label><br>' % (
                        name, n, key, n, key, n, html.escape(l)) for n, l in enumerate(labels, 1))
                notes = "".join("<tr><td>%s</td></tr><tr><td><textarea name=\"note_%d\"></textarea></td></tr>" % (html.escape(l), n)
                                for n, l in enumerate(s["notes"]))
                pts = store.member["points"]
                return self.page("支払い／配送方法選択他", form + "<h3>お支払い方法</h3>" + radio("payment", "pay", s["payments"]) +
                                 "<h3>配送方法</h3>" + radio("delivery", "dlv", s["deliveries"]) +
                                 ('<input type="checkbox" name="use_point" value="true" id="usept"><label for="usept">'
                                  "ポイントを利用する(保有 %dポイント)</label>" % pts if pts > 0 else "") +
                                 ("<table><tr><th>備考欄</th></tr>%s</table>" % notes if notes else "") +
                                 '<input type="submit" name="B004" value="次へ"></form>')
            if ev == "points":
                return self.page("ポイント利用方法の選択", form + "<p>保有ポイント %d</p>" % store.member["points"] +
                                 '<input type="radio" name="use_way" value="all" id="uw1"><label for="uw1">すべてのポイントを使う</label>'
                                 '<input type="radio" name="use_way" value="part" id="uw2"><label for="uw2">一部のポイントを使う</label>'
                                 ' <input type="text" name="num_point" value=""> ポイント<br>'
                                 '<input type="radio" name="priority_of_point" value="1" id="pp1" checked><label for="pp1">現金を優先</label>'
                                 '<input type="radio" name="priority_of_point" value="2" id="pp2"><label for="pp2">ポイントを優先</label>'
                                 '<input type="submit" name="submit" value="次へ"></form>')
            if ev == "confirm" and co["payment"]:
                rows, total = self.lines(sess, co["shop"])
                notes = " ".join(html.escape(v) for v in co["notes"].values() if v)
                return self.page("入力情報の確認", form + "<table>%s</table><p>商品合計 %s</p><p>ポイント利用 %d</p><p>お支払い金額 %s</p>"
                                 "<p>お支払い方法 %s</p><p>配送方法 %s</p><p>備考 %s</p>" % (
                                     "".join(rows), yen(total), co["points"], yen(total - co["points"]), html.escape(co["payment"]),
                                     html.escape(co["delivery"]), notes) +
                                 '<input type="checkbox" name="rmail_check_%s" value="1" checked>ショップからのメールマガジンを受け取る<br>'
                                 '<input type="checkbox" name="shop_rating_check" value="1" checked>ショップレビューの案内を受け取る<br>'
                                 '<input type="submit" name="B001" value="この内容で注文する"></form>' % s["bid"])
            return self.error("ページが見つかりません。")
        f = self.f
        if ev == "shipping":
            return self.redirect(ORDER + "?__event=payment")
        if ev == "payment":
            try:
                co["payment"] = s["payments"][int(f.get("payment")) - 1]
                co["delivery"] = s["deliveries"][int(f.get("delivery")) - 1]
            except (TypeError, ValueError, IndexError):
                return self.error("お支払い方法と配送方法を選択してください。")
            co["notes"] = {k: v for k, v in f.items() if k.startswith("note_")}
            co["use_point"], co["points"] = f.get("use_point") == "true", 0
            return self.redirect(ORDER + "?__event=" + ("points" if co["use_point"] else "confirm"))
        if ev == "points":
            total, have = self.lines(sess, co["shop"])[1], store.member["points"]
            way = f.get("use_way")
            try:
                n = min(have, total) if way == "all" else int(f.get("num_point", "")) if way == "part" else -1
            except ValueError:
                n = -1
            if not 0 < n <= min(have, total) and not (way == "all" and n == 0):
                return self.error("ポイント利用方法を正しく選択してください。")
            co["points"], co["priority"] = n, f.get("priority_of_point")
            return self.redirect(ORDER + "?__event=confirm")
        if ev == "confirm" and "B001" in f and co["payment"]:
            return self.place_order(sess, co, s)
        self.error("ご注文手続きが正しくありません。")

    def place_order(self, sess, co, s):
        mine = [x for x in sess["basket"] if x["shop"] == co["shop"]]
        for x in mine:
            it = store.items[(x["shop"], x["item"])]
            if store.status(it) != "onsale" or it["stock"] < x["units"]:
                return self.error("申し訳ございません。「%s」は在庫が不足しています。" % it["name"])
        total = 0
        for x in mine:
            it = store.items[(x["shop"], x["item"])]
            it["stock"] -= x["units"]
            total += it["price"] * x["units"]
        store.member["points"] -= co["points"]
        oid = "%s-%s-%04d" % (s["bid"], datetime.datetime.now().strftime("%Y%m%d"), len(store.orders) + 1)
        store.orders.append({"id": oid, "time": datetime.datetime.now().isoformat(timespec="seconds"), "user": sess["user"],
                             "shop": co["shop"], "lines": [dict(x, price=store.items[(x["shop"], x["item"])]["price"]) for x in mine],
                             "total": total, "points": co["points"], "priority": co["priority"], "payment": co["payment"],
                             "delivery": co["delivery"], "notes": co["notes"], "quick": co["quick"],
                             "mail_checks": sorted(k for k in self.f if "check" in k)})
        sess["basket"] = [x for x in sess["basket"] if x["shop"] != co["shop"]]
        sess["checkout"] = None
        store.save()
        self.redirect(ORDER + "?__event=accepted&order=" + oid)

    # ---------- control ----------
    def control(self, path):
        q = self.q
        if path == "/set":
            if "busy" in q:
                store.busy = int(q["busy"] or 0)
            it = store.items.get(tuple(q.get("item", "").split("/", 1)))
            if "item" in q and not it:
                return self.reply(404, b"no such item\n", "text/plain")
            for k in ("stock", "price"):
                if it and k in q:
                    it[k] = int(q[k])
            if it and ("start" in q or "end" in q):
                it["sale"] = [q.get("start", ""), q.get("end", "")] if q.get("start") and q.get("end") else None
            store.save()
            return self.json(dict(it, status=store.status(it)) if it else {"busy": store.busy})
        if path == "/items":
            return self.json([dict(i, status=store.status(i)) for i in store.items.values()])
        if path == "/orders":
            return self.json({"orders": store.orders, "points": store.member["points"]})
        if path == "/reset":
            store.reset()
            return self.json({"reset": True})
        self.reply(404, b"control: /set?item=SHOP/ITEM&stock=N&price=N&start=&end=  /set?busy=N  /items  /orders  /reset\n", "text/plain")

    def json(self, obj):
        self.reply(200, (json.dumps(obj, ensure_ascii=False, indent=1) + "\n").encode("utf-8"), "application/json; charset=utf-8")

    # ---------- web service ----------
    def service(self):
        q, op = self.q, self.q.get("operation", "")
        ver = q.get("version") or {"ItemSearch": "2009-04-15"}.get(op, "2007-04-11")
        ok_dev = q.get("developerId", "") in store.d["developer_ids"]
        args = "".join('<Arg key=%s value=%s>%s</Arg>' % (quoteattr(k), quoteattr(v), xesc("false" if k == "developerId" and not ok_dev else v))
                       for k, v in q.items())
        status, msg, body = "Success", "", ""
        if not ok_dev:
            status, msg = "ClientError", "developerId is not valid"
        elif op not in ("GenreSearch", "ItemCodeSearch", "ItemSearch"):
            status, msg = "ClientError", "operation is not valid"
        else:
            status, msg, body = getattr(self, "ws_" + op)(q)
        tag = op[0].lower() + op[1:] if op else "x"
        xml = ('<?xml version="1.0" encoding="UTF-8"?>\n<Response xmlns:header="http://api.rakuten.co.jp/rws/rest/Header" '
               'xmlns:%s="http://api.rakuten.co.jp/rws/rest/%s/%s">\n<header:Header><Args>%s</Args><Status>%s</Status>'
               "<StatusMsg>%s</StatusMsg></header:Header>\n" % (tag, op or "x", ver, args, status, xesc(msg)))
        if status == "Success":
            xml += "<Body><%s:%s>%s</%s:%s></Body>\n" % (tag, op, body, tag, op)
        self.reply(200, (xml + "</Response>\n").encode("utf-8"), "text/xml; charset=UTF-8")

    def genre_xml(self, tag, gid, count=None):
        name = store.genres[gid]["name"] if gid != "0" else ""
        c = "<itemCount>%d</itemCount>" % count if count is not None else ""
        return "<%s><genreId>%s</genreId><genreName>%s</genreName>%s<genreLevel>%d</genreLevel></%s>" % (
            tag, gid, xesc(name), c, store.level(gid), tag)

    def ws_GenreSearch(self, q):
        gid = q.get("genreId", "")
        if gid != "0" and gid not in store.genres:
            return "ClientError", "genreId is not valid", ""
        parent = store.genres[gid]["parent"] if gid != "0" else None
        return "Success", "", ((self.genre_xml("parent", parent) if parent else "") + self.genre_xml("current", gid) +
                               "".join(self.genre_xml("child", g["id"]) for g in store.d["genres"] if g["parent"] == gid))

    def item_xml(self, it):
        s, rc = store.shops[it["shop"]], it["reviews"]
        url = "http://item.rakuten.co.jp/%s/%s/" % (s["code"], it["code"])
        img = "http://thumbnail.image.rakuten.co.jp/@0_mall/%s/cabinet/%s.gif?_ex=%s" % (s["code"], it["code"], "%s")
        sale = it.get("sale") or ("", "")
        fields = [("itemName", it["name"]), ("itemCode", s["code"] + ":" + it["code"]), ("itemPrice", it["price"]),
                  ("itemCaption", it["caption"]), ("itemUrl", url), ("affiliateUrl", ""), ("smallImageUrl", img % "64x64"),
                  ("mediumImageUrl", img % "128x128"), ("availability", int(store.status(it) in ("onsale", "before"))),
                  ("taxFlag", int(not it["tax_included"])), ("postageFlag", int(not it["postage_included"])),
                  ("creditCardFlag", int("クレジットカード決済" in s["payments"])), ("startTime", sale[0]), ("endTime", sale[1]),
                  ("reviewCount", rc[0]), ("reviewAverage", rc[1]), ("shopName", s["name"]), ("shopCode", s["code"]),
                  ("shopUrl", "http://www.rakuten.co.jp/%s/" % s["code"]), ("genreId", it["genre"])]
        return "<Item>%s</Item>" % "".join("<%s>%s</%s>" % (k, xesc(str(v)), k) for k, v in fields)

    def ws_ItemCodeSearch(self, q):
        code = q.get("itemCode", "")
        if code.count(":") != 1:
            return "ClientError", "itemCode is not valid", ""
        it = store.items.get(tuple(code.split(":")))
        if not it:
            return "NotFound", "Not Found", ""
        return "Success", "", "<Items>%s</Items>" % self.item_xml(it)

    def ws_ItemSearch(self, q):
        kw, ng = q.get("keyword", "").lower().split(), q.get("NGKeyword", "").lower().split()
        gid = q.get("genreId", "0") or "0"
        if not kw and gid == "0":
            return "ClientError", "keyword parameter is not valid", ""
        if gid != "0" and gid not in store.genres:
            return "ClientError", "genreId parameter is not valid", ""
        try:
            page, hits = int(q.get("page", "1")), int(q.get("hits", store.d["service"]["hits"]))
            lo, hi = int(q.get("minPrice") or 0), int(q.get("maxPrice") or 10 ** 9)
        except ValueError:
            return "ClientError", "page, hits, minPrice or maxPrice parameter is not valid", ""
        if not (1 <= page <= 100 and 1 <= hits <= 30):
            return "ClientError", "page or hits parameter is out of range", ""

        def match(it):
            text = (it["name"] + (" " + it["caption"] if q.get("field") != "1" else "")).lower()
            hit = any if q.get("orFlag") == "1" else all
            return ((not kw or hit(w in text for w in kw)) and not any(w in text for w in ng) and lo <= it["price"] <= hi
                    and (q.get("availability") != "1" or store.status(it) in ("onsale", "before")))

        found = [i for i in store.items.values() if match(i)]
        sort = q.get("sort", "standard").replace(" ", "+")
        key = {"itemPrice": lambda i: i["price"], "reviewCount": lambda i: i["reviews"][0],
               "reviewAverage": lambda i: i["reviews"][1], "updateTimestamp": lambda i: i["updated"]}.get(sort.lstrip("+-"))
        if key:
            found.sort(key=key, reverse=sort.startswith("-"))
        inside = [i for i in found if store.in_genre(i, gid)]
        pages = (len(inside) + hits - 1) // hits
        if not inside or page > pages:
            return "NotFound", "Not Found", ""
        kids = [g["id"] for g in store.d["genres"] if g["parent"] == gid]
        info = ((self.genre_xml("current", gid, len(inside)) if gid != "0" else "") +
                "".join(self.genre_xml("child", g, sum(store.in_genre(i, g) for i in found)) for g in kids))
        return "Success", "", ("<count>%d</count><page>%d</page><first>%d</first><last>%d</last><hits>%d</hits><pageCount>%d</pageCount>"
                               "<Items>%s</Items><GenreInformation>%s</GenreInformation>" % (
                                   len(inside), page, (page - 1) * hits + 1, min(page * hits, len(inside)), hits, pages,
                                   "".join(self.item_xml(i) for i in inside[(page - 1) * hits:page * hits]), info))


def main():
    port = int(sys.argv[1] if len(sys.argv) > 1 else os.environ.get("STUB_SHOP_PORT", "18080"))
    srv = ThreadingHTTPServer(("127.0.0.1", port), Handler)
    srv.daemon_threads = True
    print("shop stand-in on 127.0.0.1:%d" % port, flush=True)
    srv.serve_forever()


if __name__ == "__main__":
    main()
