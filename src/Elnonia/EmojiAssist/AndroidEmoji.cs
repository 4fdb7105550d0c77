/*
 * Turns one emoji string into a Unity texture, loading the system color-emoji font once and
 * caching each decoded glyph by code point.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Elnonia.EmojiAssist {
public class AndroidEmoji {

        static Elnonia.EmojiAssist.TTF.TTFFont font;
        
        static Dictionary<int, Texture2D> fontTextures = new Dictionary<int, Texture2D>();

        public static Texture2D GetGlyphForChar(string ch, int height = 0) {
            // Only the first code point counts, so a surrogate-pair emoji becomes one int key
            // rather than two chars.
            int charIndex = Char.ConvertToUtf32(ch, 0);

            if (fontTextures.ContainsKey(charIndex)) 
                return fontTextures[charIndex];

            if (font == null)
                font = TTF.TTFFont.Read("/system/fonts/NotoColorEmoji.ttf");

            // The white 2x2 fallback is not cached, so every later call retries reading the font.
            if (font == null) {
                Debuger.LogError("Error loading Emoji font!!");
                var errorTex = new Texture2D(2, 2);
                errorTex.SetPixels(new Color[] { Color.white, Color.white, Color.white, Color.white });
                errorTex.Apply();
                return errorTex;
            }
            
            var glyphIndex = font.charMap.Lookup(new TTF.CodePoint(charIndex));
		    var glyph = font.glyphs[glyphIndex];
		    var glyphBytes = font.sbix.GetBytes (font.reader, glyphIndex, true);
            var tex = new Texture2D(2,2);
            // LoadImage replaces the placeholder 2x2 size with the decoded bitmap's own
            // dimensions.
            tex.LoadImage (glyphBytes);
            tex.Apply();
            fontTextures.Add(charIndex, tex);
            return fontTextures[charIndex];
        }
    }
}
