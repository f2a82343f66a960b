#!/usr/bin/env python3
# Stands in for realesrgan-ncnn-vulkan (Real-ESRGAN, NativeResource.RealESRGANMainExe), used by the PixelPioneer,
# MegaZoom and AI video upscaler apps. Same options: -i input (file or folder) -o output (file or folder) -m models
# folder -n model name -s scale (2/3/4, default 4) -f format (png/jpg/webp) -x (TTA). The model must be there as the
# real one needs it (<-m>/<-n>.param and .bin); the image is really enlarged, by ImageMagick (Lanczos), not by a network.
import os, subprocess, sys

def opt(name, default=None):
    return sys.argv[sys.argv.index(name) + 1] if name in sys.argv else default

src, dst = opt("-i"), opt("-o")
models, model = opt("-m", "models"), opt("-n", "realesr-animevideov3")
scale, fmt, tta = int(opt("-s", "4")), opt("-f"), "-x" in sys.argv
if not src or not dst:
    sys.stderr.write("Usage: realesrgan-ncnn-vulkan -i infile -o outfile [options]...\n"); sys.exit(255)
for ext in (".param", ".bin"):
    if not os.path.isfile(os.path.join(models, model + ext)):
        sys.stderr.write(f"fopen {os.path.join(models, model + ext)} failed\nfind_blob_index_by_name data failed\n"); sys.exit(255)
if scale not in (2, 3, 4):
    sys.stderr.write(f"invalid scale argument {scale}\n"); sys.exit(255)

def upscale(a, b):
    filt = ["-filter", "Lanczos"] + (["-sharpen", "0x0.5"] if tta else [])
    r = subprocess.run(["/usr/bin/convert", a] + filt + ["-resize", f"{scale * 100}%", b], capture_output=True, text=True)
    if r.returncode != 0:
        sys.stderr.write(f"decode image {a} failed\n"); return False
    for p in ("0.00%", "50.00%", "100.00%"):
        sys.stderr.write(p + "\n")
    sys.stderr.flush()
    return True

if os.path.isdir(src):
    os.makedirs(dst, exist_ok=True)
    ok = True
    for name in sorted(os.listdir(src)):
        base = os.path.splitext(name)[0]
        ok &= upscale(os.path.join(src, name), os.path.join(dst, base + "." + (fmt or "png")))
    sys.exit(0 if ok else 255)
else:
    if os.path.isdir(dst):
        dst = os.path.join(dst, os.path.splitext(os.path.basename(src))[0] + "." + (fmt or "png"))
    elif fmt and os.path.splitext(dst)[1] == "":
        dst += "." + fmt
    sys.exit(0 if upscale(src, dst) else 255)
