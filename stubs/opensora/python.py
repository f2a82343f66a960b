#!/usr/bin/env python3
# Stands in for the video maker's Python (NativeResource.pythonappfolder/python.exe) running Open-Sora:
#   python -m opensora.serve.main --prompt P --output O.mp4 --samplesteps N --seed S --scale G --device D
#          [--force_images B] [--randomize_seed B]
# No model: ffmpeg draws a 2-second clip of moving gradients seeded by --seed (or the prompt) with the prompt written
# over it, one frame a second more for every 10 sample steps.
import hashlib, subprocess, sys

def opt(name, default=None):
    return sys.argv[sys.argv.index(name) + 1] if name in sys.argv else default

if opt("-m") != "opensora.serve.main":
    sys.stderr.write(f"/usr/bin/python: No module named {opt('-m')}\n"); sys.exit(1)
prompt, out = opt("--prompt"), opt("--output")
if not prompt or not out:
    print("error: --prompt and --output are required", flush=True); sys.exit(2)
seed = opt("--seed") or ""
seed = int(seed) if seed.lstrip("-").isdigit() else int(hashlib.sha256(prompt.encode()).hexdigest()[:8], 16)
steps = opt("--samplesteps") or "30"
fps = 8 + (int(steps) // 10 if steps.isdigit() else 3)
text = prompt[:40].replace("\\", "\\\\").replace(":", "\\:").replace("'", "\u2019")
for i in range(1, 4):
    print(f"sampling {i}/3 ({steps} steps, device {opt('--device') or 'cpu'})", flush=True)
r = subprocess.run(["ffmpeg", "-y", "-v", "error", "-f", "lavfi", "-i", f"gradients=s=256x144:r={fps}:d=2:seed={seed % 2**31}:speed=0.05",
                    "-vf", f"drawtext=text='{text}':fontcolor=white:fontsize=14:x=(w-tw)/2:y=h-30",
                    "-c:v", "libx264", "-pix_fmt", "yuv420p", out], capture_output=True, text=True)
if r.returncode != 0:
    print(r.stderr, flush=True); sys.exit(1)
print(f"saved to {out}", flush=True)
