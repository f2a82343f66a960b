# Stand-in for the Voice Maker app's pythonapp/main.py (Parler-TTS: speech of a prompt in a voice described in
# words), run as the app runs it: python.exe main.py --prompt TEXT --description WORDS --output OUT.wav
# The voice is taken from the description's words (female/male, high/low-pitched, fast/slow, whisper) and the speech
# is made with Debian's espeak-ng and written as 44.1 kHz mono wav with sox.
import argparse, os, subprocess, sys, tempfile

p = argparse.ArgumentParser()
p.add_argument("--prompt", required=True)
p.add_argument("--description", required=True)
p.add_argument("--output", required=True)
a = p.parse_args()
if not a.prompt.strip():
    sys.exit("the prompt is empty")
d = a.description.lower()
variant = "whisper" if "whisper" in d else ("f3" if any(w in d for w in ("female", "woman", "girl", "her ")) else "m3")
speed = 210 if any(w in d for w in ("fast", "quick")) else 125 if "slow" in d else 165
pitch = 75 if "high-pitched" in d or "high pitched" in d else 25 if "low-pitched" in d or "low pitched" in d else 50
fd, tmp = tempfile.mkstemp(suffix=".wav")
os.close(fd)
try:
    subprocess.run(["espeak-ng", "-v", "en+" + variant, "-s", str(speed), "-p", str(pitch), "-w", tmp, a.prompt], check=True)
    subprocess.run(["sox", tmp, "-c", "1", a.output, "rate", "44100"], check=True)
finally:
    os.remove(tmp)
print("saved " + a.output)
