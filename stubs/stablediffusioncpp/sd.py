#!/usr/bin/env python3
# Stands in for stable-diffusion.cpp's sd.exe (NativeResource.StableDiffusionCppMainExe), used by the Stable Diffusion
# app through CLIToolBox.GenerateImageAsync. Same options: -m model --vae vae [--init-img IMG --mode img2img]
# [--sampling-method M] [--lora-model-dir D] [--steps N] [--cfg-scale C] [--vae-on-cpu] [-W w -H h] -v -p prompt
# [-n negative] -o output.png. No network runs: ImageMagick paints a picture seeded by the prompt (or starts from the
# init image) with the prompt written on it, and keeps the parameters in the PNG comment as sd.cpp keeps them.
import hashlib, os, subprocess, sys

def opt(name, default=None):
    return sys.argv[sys.argv.index(name) + 1] if name in sys.argv else default

model, vae, prompt, out = opt("-m"), opt("--vae"), opt("-p"), opt("-o", "output.png")
if not prompt:
    sys.stderr.write("error: the following arguments are required: prompt\n"); sys.exit(1)
for f in (model, vae):
    if f and not os.path.isfile(f):
        sys.stderr.write(f"load model from '{f}' failed\n"); sys.exit(1)
w, h = opt("-W", "512"), opt("-H", "512")
steps, cfg, sampler = opt("--steps", "20"), opt("--cfg-scale", "7.0"), opt("--sampling-method", "euler_a")
negative, init = opt("-n", ""), opt("--init-img")
seed = int(hashlib.sha256(prompt.encode()).hexdigest()[:8], 16)
for i in range(1, int(float(steps)) + 1 if float(steps) > 0 else 2):
    print(f"  |{'=' * i}| {i}/{steps} - sampling", flush=True)
background = [init, "-resize", f"{w}x{h}!"] if init else ["-size", f"{w}x{h}", "-seed", str(seed), "plasma:"]
comment = f"{prompt}\nNegative prompt: {negative}\nSteps: {steps}, CFG scale: {cfg}, Sampler: {sampler}, Seed: {seed}, Model: {os.path.basename(model or '')}"
if opt("--lora-model-dir"):
    comment += f", LoRA dir: {opt('--lora-model-dir')}"
r = subprocess.run(["/usr/bin/convert"] + background + ["-gravity", "center", "-font", "DejaVu-Sans", "-pointsize", "24", "-fill", "white",
                    "-stroke", "black", "-annotate", "0", prompt[:60], "-set", "comment", comment, out], capture_output=True, text=True)
if r.returncode != 0:
    sys.stderr.write(r.stderr); sys.exit(1)
print(f"save result image to '{out}'", flush=True)
