#!/usr/bin/env python3
"""Stand-in for the remote data folder the app syncs from (https://waste-guide.example/files/).

Writes one small sample file per remote file name into --dir (unless it is there already), with
pickup dates in the coming months, then serves that folder on 127.0.0.1 with Python's static file
server, which answers HEAD with Last-Modified. Point the app at it with
ABFALLRATGEBER_FILES_URL=http://127.0.0.1:<port>/
"""
import argparse, datetime, functools, http.server, os, zipfile
from xml.sax.saxutils import escape

MAIN = "http://schemas.openxmlformats.org/spreadsheetml/2006/main"
REL = "http://schemas.openxmlformats.org/officeDocument/2006/relationships"


def cell(value, ref):
    if value is None:
        return ""
    if isinstance(value, datetime.date):
        serial = (value - datetime.date(1899, 12, 30)).days
        return f'<c r="{ref}" s="1"><v>{serial}</v></c>'
    if isinstance(value, (int, float)):
        return f'<c r="{ref}"><v>{value}</v></c>'
    return f'<c r="{ref}" t="inlineStr"><is><t>{escape(str(value))}</t></is></c>'


def write_xlsx(path, sheets):
    """sheets: list of (name, rows); rows are lists of str, number, date or None."""
    with zipfile.ZipFile(path, "w") as z:
        z.writestr("[Content_Types].xml",
                   '<Types xmlns="http://schemas.openxmlformats.org/package/2006/content-types">'
                   '<Default Extension="rels" ContentType="application/vnd.openxmlformats-package.relationships+xml"/>'
                   '<Default Extension="xml" ContentType="application/xml"/>'
                   '<Override PartName="/xl/workbook.xml" ContentType="application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml"/>'
                   + "".join(f'<Override PartName="/xl/worksheets/sheet{i + 1}.xml" ContentType="application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml"/>' for i in range(len(sheets)))
                   + "</Types>")
        z.writestr("_rels/.rels", f'<Relationships xmlns="http://schemas.openxmlformats.org/package/2006/relationships"><Relationship Id="rId1" Type="{REL}/officeDocument" Target="xl/workbook.xml"/></Relationships>')
        z.writestr("xl/workbook.xml", f'<workbook xmlns="{MAIN}" xmlns:r="{REL}"><sheets>'
                   + "".join(f'<sheet name="{escape(name)}" sheetId="{i + 1}" r:id="rId{i + 1}"/>' for i, (name, _) in enumerate(sheets))
                   + "</sheets></workbook>")
        z.writestr("xl/_rels/workbook.xml.rels", '<Relationships xmlns="http://schemas.openxmlformats.org/package/2006/relationships">'
                   + "".join(f'<Relationship Id="rId{i + 1}" Type="{REL}/worksheet" Target="worksheets/sheet{i + 1}.xml"/>' for i in range(len(sheets)))
                   + f'<Relationship Id="rId{len(sheets) + 1}" Type="{REL}/styles" Target="styles.xml"/></Relationships>')
        z.writestr("xl/styles.xml", f'<styleSheet xmlns="{MAIN}"><fonts count="1"><font/></fonts><fills count="1"><fill/></fills>'
                   '<borders count="1"><border/></borders><cellStyleXfs count="1"><xf/></cellStyleXfs>'
                   '<cellXfs count="2"><xf numFmtId="0"/><xf numFmtId="14" applyNumberFormat="1"/></cellXfs></styleSheet>')
        for i, (_, rows) in enumerate(sheets):
            data = "".join(f'<row r="{r + 1}">' + "".join(cell(v, f"{chr(65 + c)}{r + 1}") for c, v in enumerate(row)) + "</row>"
                           for r, row in enumerate(rows))
            z.writestr(f"xl/worksheets/sheet{i + 1}.xml", f'<worksheet xmlns="{MAIN}"><sheetData>{data}</sheetData></worksheet>')


def pickup_rows(columns, every, days=120):
    """One row per day with a pickup: column -> (areas, first day offset, interval)."""
    today = datetime.date.today()
    rows = []
    for d in range(days):
        row = [None] * (max(columns) + 1)
        for col, (areas, first, step) in columns.items():
            if d >= first and (d - first) % step == 0:
                row[col] = areas
        if any(row):
            row[0], row[1] = "Tag", today + datetime.timedelta(days=d)
            rows.append(row)
    return rows


def make_samples(folder):
    os.makedirs(folder, exist_ok=True)
    header = [["Kopf"], ["Kopf"]]
    # Streets and their areas: Other_Area is the Lvp area up to its first '-'.
    streets = [["Straße", "Nummer", "PLZ", "Ort", "Bezirk", "LVP", "", "BT"],
               ["Hauptstraße", "1-99", "74072", "Musterstadt", "Mitte", "M1-G", "", "BT1"],
               ["Bahnhofstraße", "2, 4-10", "74072", "Musterstadt", "Mitte", "M2-G", "", "BT2"],
               ["Bahnhofstraße", "1-9", "74072", "Musterstadt", "Mitte", "M3-G", "", "BT2"],
               ["Gartenweg", "1-50", "74074", "Musterstadt", "Nord", "N1-G", "", "BT3"]]
    write_xlsx(os.path.join(folder, "strassen_bezirke.xlsx"), [("Info", [["Straßenverzeichnis"]]), ("Strassen", streets)])
    standard = {2: ("M1/M2/N1", 1, 14), 3: ("M3", 8, 28), 4: ("M1/M2/M3", 2, 14), 5: ("N1", 9, 14),
                6: ("M1-G/M2-G/M3-G/N1-G", 3, 14), 7: ("BT1/BT2/BT3", 4, 28), 8: ("M1/N1", 5, 28), 9: ("M1/M2/N1", 6, 28)}
    write_xlsx(os.path.join(folder, "jahresuebersicht.xlsx"), [("Bezirk 1", header + pickup_rows(standard, 14))])
    large = {2: ("M1/N1", 0, 14), 3: ("M2", 1, 7), 4: ("M3", 2, 7), 6: ("BT1", 3, 14), 7: ("BT3", 4, 7)}
    write_xlsx(os.path.join(folder, "jahresuebersicht_MGB_RM_AP.xlsx"), [("Großbehälter", header + pickup_rows(large, 7))])
    abc = [["Initial", "Thema", "Details", "Hinweis", "Info 1", "Info 2", "Info 3", "Info 4", "Info 5",
            "Link 1", "Link 2", "Link 3", "Link 4", "Link 5", "Zusatz 1", "Zusatz 2"],
           ["A", "Altglas", "Flaschen und Gläser", "In den Glascontainer", "Nach Farben trennen", "", "", "", "",
            "https://waste-guide.example/glas", "", "", "", "", "", ""],
           ["B", "Batterien", "Knopfzellen", "Zur Sammelstelle im Handel", "Pole abkleben", "", "", "", "",
            "", "", "", "", "", "https://waste-guide.example/batterien", ""],
           ["Z", "Zeitungen", "", "In die Blaue Tonne", "", "", "", "", "", "", "", "", "", "", "", ""]]
    write_xlsx(os.path.join(folder, "abc.xlsx"), [("ABC", abc)])
    bags = [["Verkaufsstellen"], ["Kopf"], ["Bezirk", "Lage", "Name", "Adresse", "Mo", "Di", "Mi", "Do", "Fr", "URL"],
            ["Mitte", "49,1427/9,2109", "Bürgeramt", "Marktplatz 7", "8-12", "8-12", "", "8-18", "8-12", ""],
            [None, "49,1450/9,2150", "Schreibwaren Stern", "Hauptstraße 12", "9-18", "9-18", "9-18", "9-18", "9-18", ""]]
    write_xlsx(os.path.join(folder, "abfallsaecke.xlsx"), [("Abfallsäcke", bags)])
    yards = header + [["Recyclinghof Nord", "49,1600/9,2200", "", "14-18", "14-18", "", "14-18", "9-13"],
                      ["Recyclinghof Süd", "49,1200/9,2100", "9-17", "", "9-17", "9-17", "9-17", "9-13"]]
    write_xlsx(os.path.join(folder, "RC-Hoefe.xlsx"), [("Recyclinghöfe", yards)])
    today = datetime.date.today()
    dates = ", ".join((today + datetime.timedelta(days=d)).strftime("%d.%m.%Y") for d in (10, 40, 70))
    toxic = header + [["Schadstoffmobil Marktplatz", "49,1427/9,2109", dates]]
    write_xlsx(os.path.join(folder, "schadstoffsammlung.xlsx"), [("Schadstoff", toxic)])
    depots = header + [["Gartenweg 3", "49,1500/9,2300", ""], ["Hauptstraße 40", "49,1400/9,2000", "nur Glas"]]
    write_xlsx(os.path.join(folder, "WGS84_depotcontainer.xlsx"), [("Container", depots)])
    pages = {"ansprechpartner.html": "Ansprechpartner", "impressum.html": "Impressum", "datenschutz.html": "Datenschutz",
             "glasscontainer.html": "Glascontainer", "clothescontainer.html": "Altkleidercontainer",
             "app-hilfe.html": "Hilfe"}
    for name, title in pages.items():
        with open(os.path.join(folder, name), "w", encoding="utf-8") as f:
            f.write(f'<html><body><h1>{title}</h1><p>Beispielseite. <a href="https://waste-guide.example/">Mehr</a></p></body></html>')


def main():
    parser = argparse.ArgumentParser(description=__doc__)
    parser.add_argument("--port", type=int, default=8765)
    parser.add_argument("--dir", default=os.path.join(os.path.dirname(os.path.abspath(__file__)), "files"))
    args = parser.parse_args()
    if not os.path.exists(os.path.join(args.dir, "abc.xlsx")):
        make_samples(args.dir)
    handler = functools.partial(http.server.SimpleHTTPRequestHandler, directory=args.dir)
    server = http.server.ThreadingHTTPServer(("127.0.0.1", args.port), handler)
    print(f"data server on http://127.0.0.1:{args.port}/ serving {args.dir}", flush=True)
    server.serve_forever()


if __name__ == "__main__":
    main()
