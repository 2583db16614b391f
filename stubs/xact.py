#!/usr/bin/env python3
"""Stand-in for the XACT authoring tool and the video pipeline, neither of which can be had here.

Writes into the given content folder the XACT global settings, wave bank and sound bank that
AudioManager loads (one silent 16-bit PCM wave for each cue: a minute for music, in the Music
category, a second for the rest, in Default) and the placeholder videos that
PurchaseScreenvideoMessageBox loads (.xnb files read by the VideoReader stand-in)."""
import os, struct, sys

MUSIC = ["MahjongSplashMusic", "MahjongGameMusic", "GroupDrumLoops"]
SOUNDS = ["PairCollect", "MUM_jingle04", "explosionMedium", "groupFailSounds", "groupSuccessSounds",
          "menuMove", "menuSelect"]
VIDEOS = ["MahjongMovesTeaser", "MahjongMovesMiniTeaser"]
CATEGORIES = ["Global", "Default", "Music"]
BANK = b"Wave Bank"
RATE = 8000
UNITY = 180  # the XACT volume byte for 0 dB


def settings():
    names = b"".join(n.encode() + b"\0" for n in CATEGORIES)
    cats_at = 77
    names_at = cats_at + 10 * len(CATEGORIES)
    head = struct.pack("<4sHHHIIB7H11I", b"XGSF", 0, 42, 0, 0, 0, 1,
                       len(CATEGORIES), 0, 0, 0, 0, 0, 0,
                       cats_at, 0, 0, 0, 0, 0, names_at, 0, 0, 0, 0)
    cats = b"".join(struct.pack("<BHHBHBB", 0xFF, 0, 0, 0, 0xFFFF if i == 0 else i - 1, UNITY, 2)
                    for i in range(len(CATEGORIES)))
    return head + cats + names


def wave_bank(cues):
    count = len(cues)
    waves = [b"\0" * (RATE * (60 if c in MUSIC else 1) * 2) for c in cues]
    fmt = 0 | (1 << 2) | (RATE << 5) | (2 << 23)
    data_at, entries_at = 52, 52 + 84
    play_at = entries_at + 24 * count
    head = struct.pack("<4sii10i", b"WBND", 46, 44, data_at, 84, entries_at, 24 * count,
                       0, 0, 0, 0, play_at, sum(len(w) for w in waves))
    data = struct.pack("<ii64siii", 0, count, BANK, 24, 0, 4)
    entries = b"".join(struct.pack("<6i", 0, fmt, sum(len(w) for w in waves[:i]), len(waves[i]), 0, 0)
                       for i in range(count))
    return head + data + entries + b"".join(waves)


def sound_bank(cues):
    names = b"".join(c.encode() + b"\0" for c in cues)
    cues_at = 74
    sounds_at = cues_at + 5 * len(cues)
    banks_at = sounds_at + 12 * len(cues)
    names_at = banks_at + 64
    head = struct.pack("<4sHHHIIBHHHHBHHH10I", b"SDBK", 0, 43, 0, 0, 0, 1, len(cues), 0, 0, 0, 1,
                       len(cues), len(names), 0, cues_at, 0, names_at, 0, 0, 0, banks_at, 0, 0, 0)
    table = b"".join(struct.pack("<BI", 0, sounds_at + 12 * i) for i in range(len(cues)))
    sounds = b"".join(struct.pack("<BHBhBHHB", 0, 2 if c in MUSIC else 1, UNITY, 0, 0, 0, i, 0)
                      for i, c in enumerate(cues))
    return head + table + sounds + struct.pack("<64s", BANK) + names


def video():
    reader = b"Microsoft.Xna.Framework.Media.VideoReader, MahjongMoves"
    body = bytes([1, len(reader)]) + reader + struct.pack("<i", 0) + bytes([0, 1])
    return b"XNBd" + bytes([5, 0]) + struct.pack("<I", 10 + len(body)) + body


def write(path, data):
    os.makedirs(os.path.dirname(path), exist_ok=True)
    with open(path, "wb") as f:
        f.write(data)


out = sys.argv[1]
cues = MUSIC + SOUNDS
write(os.path.join(out, "Audio", "MahjongMoves.xgs"), settings())
write(os.path.join(out, "Audio", "Wave Bank.xwb"), wave_bank(cues))
write(os.path.join(out, "Audio", "Sound Bank.xsb"), sound_bank(cues))
for name in VIDEOS:
    write(os.path.join(out, "Videos", name + ".xnb"), video())
