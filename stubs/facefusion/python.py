#!/usr/bin/env python3
# Stands in for facefusion's "python.exe run.py --headless" (NativeResource.facefusionfolder), run by
# CLIToolBox.FaceSwapImageAsync for the FaceFusion apps. Same options: --target T --source S [--source S2 ...]
# --output O [--frame-processors face_swapper frame_colorizer ...] and the other --face-*/--output-* options (read
# and ignored). No face model: the source face is laid, a third of the target's width, over the target's centre
# (ImageMagick for a photo, ffmpeg overlay for a video); frame_colorizer tints the picture.
import os, subprocess, sys

args = sys.argv[1:]
if args[:2] != ["run.py", "--headless"]:
    sys.stderr.write("usage: python run.py --headless --target T --source S --output O\n"); sys.exit(2)
opts, key = {}, None
for a in args[2:]:
    if a.startswith("--"):
        key = a; opts.setdefault(key, [])
    elif key:
        opts[key].append(a)
target, out = (opts.get("--target") or [None])[0], (opts.get("--output") or [None])[0]
sources, processors = opts.get("--source", []), opts.get("--frame-processors") or ["face_swapper"]
print("[FACEFUSION.CORE] Processing ...", flush=True)
if not target or not os.path.isfile(target) or not out:
    print("[FACEFUSION.CORE] Select an image or video for target path", flush=True); sys.exit(1)
if "face_swapper" in processors and not sources:
    print("[FACEFUSION.CORE] Select an image for source path", flush=True); sys.exit(1)
is_video = os.path.splitext(target)[1].lower() in (".mp4", ".mkv", ".mov", ".avi", ".webm")
if is_video:
    chain, last = [], "0:v"
    if "face_swapper" in processors:
        chain.append(f"[1:v][{last}]scale2ref=w=iw/3:h=ow/mdar[f][b];[b][f]overlay=(W-w)/2:(H-h)/2[s]"); last = "s"
    if "frame_colorizer" in processors:
        chain.append(f"[{last}]colorchannelmixer=rr=1:gg=0.8:bb=0.5[c]"); last = "c"
    cmd = ["ffmpeg", "-y", "-v", "error", "-i", target] + (["-i", sources[0]] if "face_swapper" in processors else [])
    cmd += ["-filter_complex", ";".join(chain) or "[0:v]null[o]", "-map", f"[{last if chain else 'o'}]", "-map", "0:a?", "-c:a", "copy", out]
else:
    cmd = ["/usr/bin/convert", target]
    if "face_swapper" in processors:
        w = int(subprocess.run(["/usr/bin/identify", "-format", "%w", target], capture_output=True, text=True).stdout or 300)
        cmd += ["(", sources[0], "-resize", f"{max(1, w // 3)}x", ")", "-gravity", "center", "-composite"]
    if "frame_colorizer" in processors:
        cmd += ["-fill", "#c08040", "-tint", "100"]
    cmd += [out]
r = subprocess.run(cmd, capture_output=True, text=True)
if r.returncode != 0 or not os.path.isfile(out):
    sys.stderr.write(r.stderr); print("[FACEFUSION.CORE] Processing failed", flush=True); sys.exit(1)
print(f"[FACEFUSION.CORE] Processing to {'video' if is_video else 'image'} succeed", flush=True)
