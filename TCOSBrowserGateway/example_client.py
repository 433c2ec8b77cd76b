#!/usr/bin/env python3
"""Talks to TCOSBrowserGateway as a browser does: each request goes to its stdin as a
4-byte little-endian length and a UTF-8 JSON object, each answer comes back the same way.
Usage: example_client.py GATEWAY.exe [REQUEST_JSON ...]  (default: one getversion request)"""
import json, struct, subprocess, sys

gateway = subprocess.Popen(["mono", sys.argv[1]], stdin=subprocess.PIPE, stdout=subprocess.PIPE)
for request in sys.argv[2:] or ['{"action": "getversion", "id": "1"}']:
    data = json.dumps(json.loads(request)).encode("utf-8")
    gateway.stdin.write(struct.pack("<I", len(data)) + data)
    gateway.stdin.flush()
    length = struct.unpack("<I", gateway.stdout.read(4))[0]
    print(gateway.stdout.read(length).decode("utf-8"))
gateway.stdin.close()
sys.exit(gateway.wait())
