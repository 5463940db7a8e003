#!/usr/bin/env python3
"""Writes the binary data files of the start path from their plain text sources.

  Data/Source/config.txt      -> Data/StreamingAssets/Database/CHT/config.bt
  Data/Source/_LocaleText.txt -> Data/StreamingAssets/Database/CHT/_LocaleText.bt
  Data/Source/maps.txt        -> Data/StreamingAssets/PathGridRunTime/<level>_PathGrid.bytes
  Data/Source/ErrorCode.txt   -> Data/StreamingAssets/Database/ErrorCode.bt
  Data/Source/Help.txt        -> Data/StreamingAssets/FileRoot/Help.bt

Each may have parts beside it (config.<part>.txt, _LocaleText.<part>.txt), read after it in name
order: the rows of a table named in several files are joined (its column types must be the same),
and a string id given twice must have the same text. The parts of config, maps and ErrorCode,
whose rows follow that order, begin with a two-digit number (config.04-world.txt) that keeps it.

Layouts are those read by ConfigManager.LoadCfgBinary with the Cfg*.FillBinary/ReadRow readers,
and by Dataset.LoadStringBank, with ByteArray's primitives (little-endian int32/float32; a string is
an int32 byte count and its UTF-8 bytes).

config.txt: "table <name> <column type>..." starts a table; each following line is a row, tab
separated: the id, then one value per column. Column types: int, float, string (kept in the
table's string pool), localize (inline text), int[], float[], string[] (values split by ","),
int[][], float[][] (inner arrays split by ";"). Lines starting with "#" are comments.
"words <name>" starts a word list instead (the blocked words of Cfgoffstringingame): a word a line,
kept as the index of first letters and the letter tree that its reader walks.
_LocaleText.txt: "<id><tab><text>" per line (the id is the TextDef number); ids not listed are empty.
maps.txt (and maps.<part>.txt): "grid <level> <columns> <rows> <cell size> [<column>,<row>;... blocked]"
per line: a map's path grid as PathGridDataRunTime.Load reads it, at height 0, placed at the origin;
"stub <level> npc|monster|collection <id> <x> <z>": where the map places an object (MapInfo/Minimap).
"transfer <level> <name> <x> <z> <type> <subType> <destination> <box size>": a transfer point of the map's
scene objects (MapInfo/<level>_MapInfo.xml, as ObjectSerializer.DeserializeTree reads the map editor's file).
ErrorCode.txt (and ErrorCode.<part>.txt): "<server error code><tab><string id><tab><tip type>" per line,
as GameLogic.ErrorCode reads them: a count, then the three numbers of each code.
Help.txt (and Help.<part>.txt): "<group><tab><help id><tab><string id>" per line, the help pages'
tree as HelpManager.LoadFileTree reads it: a count of groups, then each group's name, its count of
pages and each page's help id (a Cfghelp id) and the string id of its text.
"""
import glob
import os
import struct
import sys

ROOT = os.path.dirname(os.path.dirname(os.path.abspath(__file__)))
SOURCE = os.path.join(ROOT, "Data", "Source")
TARGET = os.path.join(ROOT, "Data", "StreamingAssets", "Database", "CHT")


def i32(v):
    return struct.pack("<i", int(v))


def f32(v):
    return struct.pack("<f", float(v))


def text(s):
    b = s.encode("utf-8")
    return i32(len(b)) + b


def array(values, write):
    return i32(len(values)) + b"".join(write(v) for v in values)


def split(value, sep):
    return [v for v in value.split(sep) if v != ""]


def cell(kind, value, pool):
    if kind == "int":
        return i32(value or 0)
    if kind == "float":
        return f32(value or 0)
    if kind == "localize":
        return text(value)
    if kind == "string":
        if value == "":
            return i32(-1)
        offset = len(pool)
        pool += text(value)
        return i32(offset)
    if kind == "int[]":
        return array(split(value, ","), i32)
    if kind == "float[]":
        return array(split(value, ","), f32)
    if kind == "string[]":
        return array(split(value, ","), text)
    if kind == "int[][]":
        return array(split(value, ";"), lambda inner: array(split(inner, ","), i32))
    if kind == "float[][]":
        return array(split(value, ";"), lambda inner: array(split(inner, ","), f32))
    raise ValueError("unknown column type " + kind)


def table(name, kinds, rows):
    pool = bytearray()
    index = b""
    data = b""
    for row in rows:
        values = row + [""] * (len(kinds) + 1 - len(row))
        index += i32(values[0]) + i32(len(data))
        data += b"".join(cell(kind, value, pool) for kind, value in zip(kinds, values[1:]))
    payload = i32(len(rows)) + i32(len(pool)) + bytes(pool) + i32(1) + i32(len(index)) + index + i32(len(data)) + data
    body = text(name) + payload
    return i32(4 + len(body)) + body


def words(name, rows):
    tree = {}
    for row in rows:
        node = tree
        for ch in row[0].lower():
            node = node.setdefault(ch, {})
    first = b""
    data = bytearray()

    def node(ch, children):
        out = i32(ord(ch)) + i32(len(children))
        for c in sorted(children):
            out += node(c, children[c])
        return out

    for ch in sorted(tree):
        first += i32(ord(ch)) + i32(len(data))
        data += node(ch, tree[ch])
    first = i32(len(tree)) + first
    blob = i32(len(first)) + first + i32(len(data)) + bytes(data)
    payload = i32(0) + i32(0) + i32(0) + i32(0) + i32(len(blob)) + blob
    body = text(name) + payload
    return i32(4 + len(body)) + body


def sources(name):
    return [os.path.join(SOURCE, name + ".txt")] + sorted(glob.glob(os.path.join(SOURCE, name + ".*.txt")))


def write_config():
    sections = {}
    for path in sources("config"):
        current = None
        with open(path, encoding="utf-8") as f:
            for line in f.read().splitlines():
                if line.strip() == "" or line.startswith("#"):
                    continue
                if line.startswith("table ") or line.startswith("words "):
                    parts = line.split()
                    kinds = parts[2:] if parts[0] == "table" else None
                    current = sections.setdefault(parts[1], (parts[1], kinds, []))
                    if current[1] != kinds:
                        raise ValueError("%s: table %s has other column types than before" % (path, parts[1]))
                else:
                    current[2].append(line.split("\t"))
    return b"".join(table(*section) if section[1] is not None else words(section[0], section[2])
                    for section in sections.values())


def write_strings():
    strings = {}
    for path in sources("_LocaleText"):
        with open(path, encoding="utf-8") as f:
            for line in f.read().splitlines():
                if line.strip() == "" or line.startswith("#"):
                    continue
                key, value = line.split("\t", 1)
                if strings.get(int(key), value) != value:
                    raise ValueError("%s: string %s has another text than before" % (path, key))
                strings[int(key)] = value
    count = max(strings) + 1 if strings else 0
    positions = b""
    pool = b""
    for i in range(count):
        positions += i32(len(pool))
        pool += text(strings.get(i, ""))
    key_start = 8 + len(positions)
    return i32(count) + i32(key_start) + positions + i32(count) + pool


def write_grids():
    target = os.path.join(ROOT, "Data", "StreamingAssets", "PathGridRunTime")
    for path in sources("maps"):
        if not os.path.exists(path):
            continue
        with open(path, encoding="utf-8") as f:
            for line in f.read().splitlines():
                if not line.startswith("grid "):
                    continue
                parts = line.split()
                level, columns, rows, cell = parts[1], int(parts[2]), int(parts[3]), float(parts[4])
                blocked = set()
                for pair in split(parts[5] if len(parts) > 5 else "", ";"):
                    c, r = pair.split(",")
                    blocked.add((int(c), int(r)))
                cells = rows * columns
                header = 4 + 4 * 3 + 60 + 4 * 3 + 4 + 12 + 8 + 4 * 5
                walkable = bytes(0 if (c, r) in blocked else 1 for r in range(rows) for c in range(columns))
                heights = b"".join(f32(0) for _ in range(cells))
                weights = bytes(cells)
                merged, height, weight = header, header + cells, header + cells * 5
                name = level.encode("utf-8")[:60].ljust(60, b"\0")
                data = (b"PATH" + i32(1) + i32(header) + i32(header + cells * 6) + name + i32(0) + i32(columns) + i32(rows)
                        + f32(cell) + f32(0) + f32(0) + f32(0) + f32(0) + f32(100) + i32(merged) + i32(height) + i32(0) + i32(0)
                        + i32(weight) + walkable + heights + weights)
                os.makedirs(target, exist_ok=True)
                with open(os.path.join(target, level + "_PathGrid.bytes"), "wb") as out:
                    out.write(data)


def write_map_stubs():
    """maps*.txt "stub <level> npc|monster|collection <id> <x> <z>" lines -> MapInfo/Minimap/<level>_MapInfo.bytes,
    the map's objects as MapInfoData.MapHeader and MapBody read them (the task executers' and the world map's)."""
    kinds = ["trigger", "npc", "monster", "spawn", "waypoint", "collection", "useable"]
    levels = {}
    for path in sources("maps"):
        if not os.path.exists(path):
            continue
        with open(path, encoding="utf-8") as f:
            for line in f.read().splitlines():
                if line.startswith("stub "):
                    _, level, kind, id_, x, z = line.split()[:6]
                    levels.setdefault(level, {}).setdefault(kind, []).append((int(id_), float(x), float(z)))
    target = os.path.join(ROOT, "Data", "StreamingAssets", "MapInfo", "Minimap")
    for level, stubs in levels.items():
        header_size = 4 + 4 * 3 + 12 * 3 * 4
        table, body = b"", b""
        for kind in kinds + ["reserved"] * 5:
            records = stubs.get(kind, [])
            data = b"".join(f32(x) + f32(0) + f32(z) + f32(0) + f32(0) + f32(0) + f32(1)
                            + ("%s_%d" % (kind, i)).encode("utf-8").ljust(32, b"\0") + i32(i) for i, x, z in records)
            table += i32(len(records)) + i32(header_size + len(body) if records else -1) + i32(len(data))
            body += data
        os.makedirs(target, exist_ok=True)
        with open(os.path.join(target, level + "_MapInfo.bytes"), "wb") as out:
            out.write(b"SCEN" + i32(1) + i32(header_size) + i32(header_size + len(body)) + table + body)


def write_scene_objects():
    """maps*.txt "transfer" lines -> MapInfo/<level>_MapInfo.xml: a TransferTrigger object each, with its
    position, its trigger box and its fields, as ObjectSerializer writes and reads them."""
    levels = {}
    for path in sources("maps"):
        if not os.path.exists(path):
            continue
        with open(path, encoding="utf-8") as f:
            for line in f.read().splitlines():
                if line.startswith("transfer "):
                    words = line.split()
                    levels.setdefault(words[1], []).append(words[2:9])
    for level, objects in levels.items():
        xml = '<Object type="Object" name="[SceneObjects]">\n'
        for name, x, z, kind, sub, destination, box in objects:
            xml += ('<Object type="Object" name="%s">\n'
                    '<component type="Transform" valueType="UnityEngine.Transform" value="%s,0,%s,0,0,0,1"/>\n'
                    '<component type="BoxCollider" valueType="UnityEngine.BoxCollider" value="True,0,0,0,%s,2,%s"/>\n'
                    '<component type="Component" valueType="MapElement.TransferTrigger">\n'
                    '<type type="Enum" valueType="MapElement.TransferTrigger+TransferType" value="%s"/>\n'
                    '<subType type="Enum" valueType="MapElement.TransferTrigger+TransferSubType" value="%s"/>\n'
                    '<destination type="String" valueType="System.String" value="%s"/>\n'
                    '</component>\n</Object>\n') % (name, x, z, box, box, kind, sub, destination)
        with open(os.path.join(ROOT, "Data", "StreamingAssets", "MapInfo", level + "_MapInfo.xml"), "w", encoding="utf-8") as out:
            out.write(xml + "</Object>\n")


def write_error_codes():
    rows = []
    for path in sources("ErrorCode"):
        if not os.path.exists(path):
            continue
        with open(path, encoding="utf-8") as f:
            for line in f.read().splitlines():
                if line.strip() == "" or line.startswith("#"):
                    continue
                rows.append([int(v) for v in line.split("\t")[:3]])
    return i32(len(rows)) + b"".join(i32(c) + i32(t) + i32(k) for c, t, k in rows)


def write_help():
    groups = {}
    for path in sources("Help"):
        if not os.path.exists(path):
            continue
        with open(path, encoding="utf-8") as f:
            for line in f.read().splitlines():
                if line.strip() == "" or line.startswith("#"):
                    continue
                group, page, content = line.split("\t")[:3]
                groups.setdefault(group, []).append((page, int(content)))
    return i32(len(groups)) + b"".join(text(g) + i32(len(p)) + b"".join(text(n) + i32(c) for n, c in p)
                                       for g, p in groups.items())


def main():
    os.makedirs(TARGET, exist_ok=True)
    config, strings = write_config(), write_strings()
    with open(os.path.join(TARGET, "config.bt"), "wb") as f:
        f.write(config)
    with open(os.path.join(TARGET, "_LocaleText.bt"), "wb") as f:
        f.write(strings)
    write_grids()
    write_map_stubs()
    write_scene_objects()
    with open(os.path.join(os.path.dirname(TARGET), "ErrorCode.bt"), "wb") as f:
        f.write(write_error_codes())
    help_tree = write_help()
    if help_tree != i32(0):
        os.makedirs(os.path.join(os.path.dirname(os.path.dirname(TARGET)), "FileRoot"), exist_ok=True)
        with open(os.path.join(os.path.dirname(os.path.dirname(TARGET)), "FileRoot", "Help.bt"), "wb") as f:
            f.write(help_tree)


if __name__ == "__main__":
    sys.exit(main())
