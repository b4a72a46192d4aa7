#!/usr/bin/env python3
"""Writes the game's XACT files (LiftedGrooves.xgs, Wave Bank.xwb, Sound Bank.xsb) with silent
placeholder sounds, in the layouts MonoGame's AudioEngine, WaveBank and SoundBank read.
No XACT tool runs here; run this beside the files to make them again."""
import struct

CATEGORIES = ["Global", "Default", "Music", "Fail"]
# cue name, category index, loops
CUES = [("MenuScreen", 2, True), ("LevelPlay", 2, True), ("LevelSelect", 2, True),
        ("LevelComplete", 2, True), ("Beam", 1, True), ("LevelFail", 3, False),
        ("ButtonPush", 1, False), ("Furniture", 1, False), ("Cake", 1, False),
        ("Celery", 1, False), ("TeddySnore", 1, False), ("HumanCollide", 1, False)]
BANK_NAME = b"Wave Bank"
RATE, SAMPLES = 22050, 2205  # 0.1 s of 16-bit mono silence
VOLUME_0DB = 0xB4


def names(strings):
    return b"".join(s.encode() + b"\0" for s in strings)


def xgs():
    cats = b"".join(struct.pack("<BHHBHBB", 0xFF, 0, 0, 0, 0xFFFF if i == 0 else 0, VOLUME_0DB, 0)
                    for i in range(len(CATEGORIES)))
    cat_names = names(CATEGORIES)
    cats_at, names_at = 77, 77 + len(cats)
    end = names_at + len(cat_names)
    header = b"XGSF" + struct.pack("<HHHIIB", 0, 42, 0, 0, 0, 1)
    header += struct.pack("<7H", len(CATEGORIES), 0, 0, 0, 0, 0, 0)
    header += struct.pack("<11I", cats_at, end, 0, 0, 0, 0, names_at, end, end, end, end)
    return header + cats + cat_names


def xwb():
    data = bytes(SAMPLES * 2)
    bank = struct.pack("<II", 0, 1) + BANK_NAME.ljust(64, b"\0") + struct.pack("<IIII", 24, 64, 4, 0) + bytes(8)
    fmt = 0 | (1 << 2) | (RATE << 5) | (2 << 23) | (1 << 31)
    meta = struct.pack("<IIIIII", SAMPLES << 4, fmt, 0, len(data), 0, 0)
    bank_at, meta_at = 52, 52 + len(bank)
    data_at = meta_at + len(meta)
    segments = [(bank_at, len(bank)), (meta_at, len(meta)), (0, 0), (0, 0), (data_at, len(data))]
    header = b"WBND" + struct.pack("<ii", 46, 44) + b"".join(struct.pack("<II", *s) for s in segments)
    return header + bank + meta + data


def xsb():
    cue_names = names(name for name, _, _ in CUES)
    banks_at = 74
    names_at = banks_at + 64
    cues_at = names_at + len(cue_names)
    sounds_at = cues_at + 5 * len(CUES)
    sounds, events, offsets = b"", b"", []
    events_at = sounds_at + sum(struct.calcsize("<BHBhBHB" "BIHH" if loops else "<BHBhBHHB") for _, _, loops in CUES)
    for _, category, loops in CUES:
        offsets.append(sounds_at + len(sounds))
        if loops:
            # A complex sound: one clip whose PlayWave event loops forever.
            sounds += struct.pack("<BHBhBHB", 1, category, VOLUME_0DB, 0, 0, 0, 1)
            sounds += struct.pack("<BIHH", VOLUME_0DB, events_at + len(events), 0, 0)
            events += struct.pack("<BIHBBHBBHH", 1, 1, 0, 0, 0, 0, 0, 255, 0, 0)
        else:
            sounds += struct.pack("<BHBhBHHB", 0, category, VOLUME_0DB, 0, 0, 0, 0, 0)
    simple = b"".join(struct.pack("<BI", 0, offset) for offset in offsets)
    header = b"SDBK" + struct.pack("<HHHIIB", 0, 43, 0, 0, 0, 1)
    header += struct.pack("<HHHHBHHH", len(CUES), 0, 0, len(CUES), 1, len(CUES), len(cue_names), 0)
    header += struct.pack("<10I", cues_at, 0, names_at, 0, 0, 0, banks_at, 0xFFFFFFFF, 0xFFFFFFFF, sounds_at)
    return header + BANK_NAME.ljust(64, b"\0") + cue_names + simple + sounds + events


for name, content in [("LiftedGrooves.xgs", xgs()), ("Wave Bank.xwb", xwb()), ("Sound Bank.xsb", xsb())]:
    with open(name, "wb") as f:
        f.write(content)
