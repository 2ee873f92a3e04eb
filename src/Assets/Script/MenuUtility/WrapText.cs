// Game class missing from the files (WrapText): wraps the text of the exSpriteFont on its object into lines of at most `width` characters
// (a wide CJK character counts two), breaking at spaces where it can, anywhere in character-based text.
using UnityEngine;
using System.Text;

[System.Serializable]
public class WrapText : MonoBehaviour {
    public int width = 30;

    public virtual void Wrap () {
        exSpriteFont font = GetComponent(typeof(exSpriteFont)) as exSpriteFont;
        if (font == null || font.text == null) return;
        StringBuilder sb = new StringBuilder();
        string[] lines = font.text.Replace("\r", "").Split('\n');
        for (int l = 0; l < lines.Length; l++) {
            if (l > 0) sb.Append('\n');
            string line = lines[l];
            int start = sb.Length, used = 0, lastSpace = -1;
            for (int i = 0; i < line.Length; i++) {
                char c = line[i];
                int w = c >= 0x2E80 ? 2 : 1;
                if (used + w > width && used > 0) {
                    if (c == ' ') { sb.Append('\n'); start = sb.Length; used = 0; lastSpace = -1; continue; }
                    if (lastSpace >= 0 && w == 1) {
                        sb[lastSpace] = '\n';
                        start = lastSpace + 1;
                    } else {
                        sb.Append('\n');
                        start = sb.Length;
                    }
                    lastSpace = -1;
                    used = Width(sb, start);
                }
                if (c == ' ') lastSpace = sb.Length;
                sb.Append(c);
                used += w;
            }
        }
        font.text = sb.ToString();
    }

    int Width (StringBuilder _sb, int _start) {
        int w = 0;
        for (int i = _start; i < _sb.Length; i++) w += _sb[i] >= 0x2E80 ? 2 : 1;
        return w;
    }
}
