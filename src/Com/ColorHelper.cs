/*
 * Holds the client's shared UI colour constants and small colour utilities. The utilities wrap
 * text in rich-text colour tags, parse hex strings into colours and format colours as hex, convert
 * between gamma and linear space, compute per-channel ratios and interpolate across several colour
 * stops. The lookup methods index private static palettes by rarity, job or index, and either fall
 * back to white or clamp to the palette ends when the index is outside the array. Hex parsing goes
 * one character at a time through HexToDecimal, and colour lists read from parameter strings go
 * through one shared static ParamReader that each call resets before reading. Every member is
 * static, so the palettes and constants are built once, when the class is first used.
 */
using System;
using UnityEngine;

namespace Com
{
    #region 颜色封装
    /// <summary>
    /// A static-only holder with no instance state. The public readonly Color fields are fixed
    /// colours read directly by callers, while the private arrays are only reached through the
    /// bounds-checked lookup methods below.
    /// </summary>
    public class ColorHelper
    {
        /// <summary>
        /// 获取字体颜色
        /// </summary>
        /// <param name="color"></param>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string GetColorStr(UnityEngine.Color color, string str)
        {
            // ToHtmlStringRGB writes only the three colour channels as six hex digits with no
            // leading '#', so the alpha of the input colour has no effect on the tag.
            var colorStr = UnityEngine.ColorUtility.ToHtmlStringRGB(color);
            // The result is the text wrapped in a Unity rich-text colour tag, for example
            // "<color=#RRGGBB>text</color>", and it only shows as coloured in components with rich
            // text enabled.
            return HelperExtend.SafeFormat("<color=#{0}>{1}</color>", colorStr, str);
        }

        /// <summary>
        /// Accepts the forms that ColorUtility.TryParseHtmlString accepts, such as "#RGB",
        /// "#RRGGBB", "#RRGGBBAA" or colour names.
        /// </summary>
        public static Color GetColorByHtmlStr(string str)
        {
            Color color = new Color();
            // The success flag of TryParseHtmlString is not passed on, so the returned value alone
            // does not tell a caller whether the string parsed.
            ColorUtility.TryParseHtmlString(str, out color);
            return color;
        }

        /// <summary>
        /// 从字符串解析颜色
        /// </summary>
        /// <param name="colorStr"></param>
        /// <returns></returns>
        public static UnityEngine.Color ParseColorString(string colorStr)
        {
            // Starting from black (0,0,0,1) means any channel the string does not reach keeps that
            // value; a six-digit string therefore yields alpha 1.
            UnityEngine.Color color = UnityEngine.Color.black;
            if (!string.IsNullOrEmpty(colorStr))
            {
                int i = 0;
                // With an odd length the first character is skipped, so "#FF8000" (7 characters)
                // starts reading at index 1 and the '#' is never parsed. Any odd-length string
                // loses its first character in the same way.
                int j = colorStr.Length % 2 == 0 ? 0 : 1;
                // Stops after four channels (r, g, b, a) or when fewer than two characters remain,
                // so a trailing lone digit is ignored and characters beyond the eighth hex digit
                // are never read.
                while (i < 4 && j + 1 < colorStr.Length)
                {
                    // The Color indexer maps 0..3 to r, g, b, a. C# evaluates operands left to
                    // right, so the first j++ supplies the high nibble. For "FF800080": FF gives
                    // 255/255 = 1, 80 gives 128/255 ≈ 0.502, 00 gives 0, and 80 sets alpha to ≈
                    // 0.502.
                    color[i++] = (HexToDecimal(colorStr[j++]) << 4 | HexToDecimal(colorStr[j++]))/ 255.0f;
                }
            }

            return color;
        }

        /// <summary>
        /// 解析字母
        /// </summary>
        /// <param name="hex"></param>
        /// <returns></returns>
        private static int HexToDecimal(char hex)
        {
            // Holds the decimal digit when the character parses as an integer; a failed TryParse
            // also leaves it at 0.
            int value = 0;
            // Characters '0' to '9' parse directly to their value, so only characters that fail
            // this parse reach the letter cases.
            if (!int.TryParse(hex.ToString(), out value))
            {
                // Upper and lower case letters map alike, so "ff" and "FF" both give 15.
                switch (hex)
                {
                    case 'A':
                    case 'a':
                        return 10;
                    case 'B':
                    case 'b':
                        return 11;
                    case 'C':
                    case 'c':
                        return 12;
                    case 'D':
                    case 'd':
                        return 13;
                    case 'E':
                    case 'e':
                        return 14;
                    case 'F':
                    case 'f':
                        return 15;
                }
            }

            // A character that is neither a digit nor A to F (either case) returns 0, so "GG"
            // parses as a channel of 0 rather than failing.
            return value;
        }

        /// <summary>
        /// 颜色伽马空间转换线性空间
        /// </summary>
        /// <param name="color"></param>
        /// <returns></returns>
        public static UnityEngine.Color GammaToLinearSpace(UnityEngine.Color color)
        {
            // Only r, g and b go through Mathf.GammaToLinearSpace; alpha passes through unchanged.
            return new UnityEngine.Color(
                UnityEngine.Mathf.GammaToLinearSpace(color.r),
                UnityEngine.Mathf.GammaToLinearSpace(color.g),
                UnityEngine.Mathf.GammaToLinearSpace(color.b),
                color.a);
        }

        /// <summary>
        /// 颜色线性空间转换到伽马空间
        /// </summary>
        /// <param name="color"></param>
        /// <returns></returns>
        public static UnityEngine.Color LinearToGammaSpace(UnityEngine.Color color)
        {
            // The inverse of GammaToLinearSpace above: r, g and b are converted and alpha is kept
            // as given.
            return new UnityEngine.Color(
                UnityEngine.Mathf.LinearToGammaSpace(color.r),
                UnityEngine.Mathf.LinearToGammaSpace(color.g),
                UnityEngine.Mathf.LinearToGammaSpace(color.b),
                color.a);
        }

        /// <summary>
        /// 获取全颜色值
        /// </summary>
        /// <param name="color"></param>
        /// <returns></returns>
        public static string GetUnSignedColorString(UnityEngine.Color color)
        {
            // Each channel is scaled by 255 and truncated by the int cast, then written as two
            // lowercase hex digits. For (1, 0.5, 0) this gives 255, 127, 0, which formats as
            // "ff7f00"; alpha is left out.
            return string.Format("{0:x2}{1:x2}{2:x2}", (int)(color.r * 255), (int)(color.g * 255), (int)(color.b * 255));
        }

        /// <summary>
        /// 获取颜色值
        /// </summary>
        /// <param name="color"></param>
        /// <returns></returns>
        public static string GetColorString(UnityEngine.Color color)
        {
            // Same channel conversion as GetUnSignedColorString, with a leading '#'. The colour
            // (1, 0.5, 0) gives "#ff7f00".
            return string.Format("#{0:x2}{1:x2}{2:x2}", (int)(color.r * 255), (int)(color.g * 255), (int)(color.b * 255));
        }

        /// <summary>
        /// 获取字体颜色值
        /// </summary>
        /// <param name="color"></param>
        /// <returns></returns>
        public static string GetSpecialColorString(UnityEngine.Color color)
        {
            // Same channel conversion again with a leading '&' in place of '#'. The colour (1,
            // 0.5, 0) gives "&ff7f00".
            return string.Format("&{0:x2}{1:x2}{2:x2}", (int)(color.r * 255), (int)(color.g * 255), (int)(color.b * 255));
        }

        /// <summary>
        /// 从颜色值获取颜色变化
        /// </summary>
        /// <param name="startColor"></param>
        /// <param name="endColor"></param>
        /// <returns></returns>
        public static Vector4 GetColorFade(UnityEngine.Color startColor, UnityEngine.Color endColor)
        {
            // A channel that is 0 in the start colour has no ratio, so its factor stays 1.
            return new Vector4(startColor.r == 0 ? 1 : endColor.r / startColor.r,
                startColor.g == 0 ? 1 : endColor.g / startColor.g,
                startColor.b == 0 ? 1 : endColor.b / startColor.b, 1);
        }

        /// <summary>
        /// 职业
        /// 无：1
        /// 战士：2
        /// 魔法师：3
        /// 牧师：4
        /// 猎人：5 
        /// 法师：6
        /// </summary>
        private static UnityEngine.Color[] heroJobNameColor = new UnityEngine.Color[] {
            UnityEngine.Color.white,//1
            new Color(0.8784314f,0.38039216f,0.21960784f,1f),//2//#E06135
            new Color(0.16862746f,0.6666667f,0.9843137f,1f),//3//#2BAAFB
            new Color(0.49019608f,0.8392157f,0.18431373f,1f),//4//#7DD62F
            new Color(0.89411765f,0.8745098f,0.74509805f,1f),//5//#E4DFBE
            new Color(0.8117647f,0.078431375f,0.21568628f,1f),//6//#CF1437
            new Color(0.17254902f,0.34901962f,1f,1f),//7//#2C59FF
        };

        /// <summary>
        /// 获取职业颜色
        /// </summary>
        /// <param name="job"></param>
        /// <returns></returns>
        public static UnityEngine.Color GetHeroJobNameColor(int job)
        {
            // The job value is used directly as the array index, so any job at or past the seven
            // palette entries gets white.
            if (job < heroJobNameColor.Length)
            {
                // Index 0 of heroJobNameColor is white, so a job of 0 gives the same colour as the
                // fallback.
                return heroJobNameColor[job];
            }

            // Fallback colour for job values that have no palette entry.
            return UnityEngine.Color.white;
        }

        /// <summary>
        /// 获取魂力石品质文本颜色
        /// </summary>
        /// <param name="rare"></param>
        /// <returns></returns>
        public static UnityEngine.Color GetSoulStoneTextColor(int rare)
        {
            // ms_SoulStoneRareTextColors has six entries, so rare values 0 to 5 are valid;
            // anything else returns white instead of throwing.
            if (rare < 0 || rare >= ms_SoulStoneRareTextColors.Length)
            {
                return UnityEngine.Color.white;
            }

            // For example, rare 2 reads the third entry, Color32(63,186,238,255).
            return ms_SoulStoneRareTextColors[rare];
        }

        /// <summary>
        /// 获取物品品质背景颜色
        /// </summary>
        /// <param name="rare"></param>
        /// <returns></returns>
        public static UnityEngine.Color GetItemRareBgColor(int rare)
        {
            // ms_ItemRareBgColors has seven entries whose alpha is 180, so these backgrounds are
            // partly transparent; rare values outside 0 to 6 return opaque white instead.
            if (rare < 0 || rare >= ms_ItemRareBgColors.Length)
            {
                return UnityEngine.Color.white;
            }

            return ms_ItemRareBgColors[rare];
        }

        /// <summary>
        /// 获取物品Tips顶部背景颜色
        /// </summary>
        /// <param name="rare"></param>
        /// <returns></returns>
        public static UnityEngine.Color GetItemTipsTopBgColor(int rare)
        {
            // Unlike the two lookups above, this one clamps: a negative rare uses the first entry.
            // For example, -3 gives index 0.
            if (rare < 0)
            {
                return ms_ItemRareTipsBgColors[0];
            }

            if (rare >= ms_ItemRareTipsBgColors.Length)
            {
                // A rare past the end uses the last entry, so 9 gives index 6, which holds the
                // same colour as index 5.
                return ms_ItemRareTipsBgColors[ms_ItemRareTipsBgColors.Length - 1];
            }

            return ms_ItemRareTipsBgColors[rare];
        }

        /// <summary>
        /// 获取物品Tips顶部背景Line颜色
        /// </summary>
        /// <param name="rare"></param>
        /// <returns></returns>
        public static UnityEngine.Color GetItemTipsTopBgLineColor(int rare)
        {
            // Clamps the same way as GetItemTipsTopBgColor, so the background and its line colour
            // are always chosen by the same index for the same rare.
            if (rare < 0)
            {
                return ms_ItemRareTipsBgLineColors[0];
            }

            if (rare >= ms_ItemRareTipsBgLineColors.Length)
            {
                return ms_ItemRareTipsBgLineColors[ms_ItemRareTipsBgLineColors.Length - 1];
            }

            return ms_ItemRareTipsBgLineColors[rare];
        }

        /// <summary>
        /// 获取魂力名称颜色
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public static UnityEngine.Color GetSoulForceNameColor(int index)
        {
            // What counts as out of range is decided by Helper.IsOutOfRange. Every entry after the
            // first in s_SoulForceNameColor is the same colour, so only index 0 stands out.
            if (Helper.IsOutOfRange(index, s_SoulForceNameColor.Length))
            {
                return UnityEngine.Color.white;
            }

            return s_SoulForceNameColor[index];
        }

        /// <summary>
        /// 多个颜色之间插值
        /// </summary>
        /// <param name="clamp01Value"></param>
        /// <param name="colors"></param>
        /// <returns></returns>
        public static UnityEngine.Color ColorsLerp(float clamp01Value, params UnityEngine.Color[] colors)
        {
            // With no stops there is nothing to blend, so white is returned.
            if (colors == null || colors.Length < 1)
            {
                return UnityEngine.Color.white;
            }

            // A single stop is returned as is, whatever the progress value.
            if (colors.Length < 2)
            {
                return colors[0];
            }

            // Progress is clamped first, so values below 0 act as 0 and values above 1 act as 1.
            float progress = UnityEngine.Mathf.Clamp01(clamp01Value);
            // The span between neighbouring stops. With three colours it is 0.5, so stop k sits at
            // k times 0.5 on the 0 to 1 range.
            float step = 1f / (colors.Length - 1);
            // The segment start is clamped to at most Length - 2, so progress 1 still has a
            // following stop. With three colours and progress 1, 1/0.5 = 2 is clamped to 1.
            int fromIndex = UnityEngine.Mathf.Clamp((int)(progress / step), 0, colors.Length - 2);
            // The segment end is always the stop right after fromIndex, kept inside the array.
            int toIndex = UnityEngine.Mathf.Clamp(fromIndex + 1, 1, colors.Length - 1);
            // The distance travelled inside the current segment. With three colours and progress
            // 0.75: fromIndex 1, offset 0.75 - 0.5 = 0.25.
            float offset = progress - fromIndex * step;
            // Where the offset exceeds one step it is reduced by one step, keeping the value
            // passed to Lerp within a single segment.
            if (offset > step)
            {
                offset -= step;
            }

            // Offset divided by step is the position within the segment. In the example 0.25/0.5 =
            // 0.5, halfway between colors[1] and colors[2]. With progress 1 the offset equals the
            // step, giving exactly colors[2].
            return UnityEngine.Color.Lerp(colors[fromIndex], colors[toIndex], offset / step);
        }

        /// <summary>
        /// 从字符串读取颜色数组
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static UnityEngine.Color[] GetColorArry(string value)
        {
            // Returns the shared empty array rather than a new one, so callers must not expect a
            // distinct instance for each empty result.
            if (string.IsNullOrEmpty(value))
            {
                return EmptyColorArray;
            }

            // The shared static reader is reset with the new string before anything is read from
            // it, so each call starts clean; Count and the reads below depend on this order.
            m_ParamReader.SetStr(value, '\0');
            // Integer division groups the reader's values in fours (r, g, b, a), so values that do
            // not fill a whole group are never read. For example, 10 values give 2 colours and the
            // last 2 values are skipped.
            int count = m_ParamReader.Count() / 4;
            // Fewer than four values give a count of 0, and the shared empty array is returned.
            if (count <= 0)
            {
                return EmptyColorArray;
            }

            // Each call allocates its own result array; only the reader is shared between calls.
            UnityEngine.Color[] colors = new UnityEngine.Color[count];
            for (int i = 0; i < count; i++)
            {
                // Each value is expected on the 0 to 255 scale and is divided by 255, so a read of
                // 255 gives 1 and 128 gives ≈ 0.502. Channels are read in the fixed order r, g, b,
                // a.
                float r = m_ParamReader.ReadInt() / 255f;
                float g = m_ParamReader.ReadInt() / 255f;
                float b = m_ParamReader.ReadInt() / 255f;
                float a = m_ParamReader.ReadInt() / 255f;
                colors[i] = new UnityEngine.Color(r, g, b, a);
            }

            return colors;
        }

        #region 名字颜色

        /// <summary>
        /// Unlike the green, blue, orange and guild colours below, this one is stored as written,
        /// without the .linear conversion.
        /// </summary>
        public static readonly UnityEngine.Color nameRed = new Color(0.99215686f, 0.15686275f, 0.15686275f, 1);
        /// <summary>
        /// The bracketed hex strings are separate literals from the Color fields beside them, so
        /// changing one does not change the other.
        /// </summary>
        public static readonly string nameRedStr = "[f00709]";

        /// <summary>
        /// 黄色
        /// </summary>
        public static readonly UnityEngine.Color nameYellow = new Color(1f, 0.6f, 0.16862746f, 1f);
        /// <summary>
        /// The same pairing as nameRed: a Color for components that take a Color, and a bracketed
        /// hex string for text markup.
        /// </summary>
        public static readonly string nameYellowStr = "[ff992b]";

        /// <summary>
        /// 绿色
        /// </summary>
        public static readonly UnityEngine.Color nameGreen = new Color(0.6509804f, 0.96862745f, 0.4392157f, 1f).linear;
        /// <summary>
        /// .linear converts the written sRGB values into linear space when the field is
        /// initialised, so the stored channels are lower than the literal numbers.
        /// </summary>
        public static readonly string nameGreenStr = "[a6f770]";
        /// <summary>
        /// This is only the opening rich-text tag; text built with it has to be closed with
        /// "&lt;/color&gt;" by the caller.
        /// </summary>
        public static readonly string nameGreenStr1 = "<color=#a6f770>";

        /// <summary>
        /// 蓝色
        /// </summary>
        public static readonly UnityEngine.Color nameBlue = new Color(0.4392157f, 0.9254902f, 0.96862745f, 1f).linear;

        /// <summary>
        /// 橙色 
        /// </summary>
        public static readonly UnityEngine.Color nameOrange = new Color(1f, 0.78431374f, 0.2901961f, 1f).linear;

        /// <summary>
        /// 公会颜色
        /// </summary>
        public static readonly UnityEngine.Color nameGuild = new Color(0.44313726f, 0.5921569f, 0.9254902f, 1f).linear;
        /// <summary>
        /// Bracketed string form for the guild name colour; the Color field above is
        /// linear-converted, but this string is not.
        /// </summary>
        public static readonly string nameGuildStr = "[7197ec]";

        /// <summary>
        /// 白色 
        /// </summary>
        public static readonly UnityEngine.Color nameWhite = new Color(1, 1, 1, 1);
        /// <summary>
        /// White is the same in gamma and linear space, so this field needs no conversion.
        /// </summary>
        public static readonly string nameWhiteStr = "[ffffff]";
        #endregion



        #region 血条防盾颜色
        /// <summary>
        /// The (float) cast before dividing forces float division; 157 / 255 in plain ints would
        /// give 0. The three-argument constructor sets alpha to 1.
        /// </summary>
        public static readonly UnityEngine.Color shieldColor = new Color((float)157 / 255, (float)183 / 255, (float)244 / 255);
        #endregion

        #region 队伍界面血条闪光颜色

        /// <summary>
        /// Two opaque colours for the team screen's health-bar flash, one red-tinted and one
        /// green-tinted, built with the same float-division pattern.
        /// </summary>
        public static readonly UnityEngine.Color hpProgressLightColorRed = new Color((float)239 / 255, (float)166 / 255, (float)166 / 255, 1);
        /// <summary>
        /// Green counterpart of hpProgressLightColorRed above.
        /// </summary>
        public static readonly UnityEngine.Color hpProgressLightColorGreen = new Color((float)183 / 255, (float)236 / 255, (float)184 / 255, 1);

        #endregion

        #region 练功场经验跳转消耗/可获得

        /// <summary>
        /// Copies UnityEngine.Color.white into this class, so callers can use ColorHelper.white
        /// alongside the other colours here.
        /// </summary>
        public static readonly UnityEngine.Color white = UnityEngine.Color.white;

        /// <summary>
        /// Color32 converts implicitly to Color by dividing each byte by 255, so 119 becomes ≈
        /// 0.467.
        /// </summary>
        public static readonly UnityEngine.Color gray = new Color32(119, 119, 119, 255);

        /// <summary>
        /// The same RGBA bytes as textColorB7 and textColorT1 below; each is its own field.
        /// </summary>
        public static readonly UnityEngine.Color red = new Color32(228, 28, 56, 255);

        /// <summary>
        /// The same RGBA bytes as textColorT0 below.
        /// </summary>
        public static readonly UnityEngine.Color green = new Color32(36, 206, 64, 255);

        /// <summary>
        /// Opaque blue in 0 to 255 byte form, converted to a Color the same way as gray.
        /// </summary>
        public static readonly UnityEngine.Color blue = new Color32(24, 177, 253, 255);

        /// <summary>
        /// The same RGB as nameOrange before that field's .linear conversion. This field is not
        /// converted, so the two hold different values.
        /// </summary>
        public static readonly UnityEngine.Color orange = new Color32(255, 200, 74, 255);

        /// <summary>
        /// 红色数值
        /// </summary>
        public static readonly string AllRedFormat = "<color=#FF1717>{0}</color>";

        /// <summary>
        /// 绿色数值
        /// </summary>
        public static readonly string AllGreenFormat = "<color=#12FF60>{0}</color>";

        /// <summary>
        /// 白色数值
        /// </summary>
        public static readonly string AllWhiteFormat = "<color=#FFFFFF>{0}</color>";

        /// <summary>
        /// 红色白底数值
        /// </summary>
        public static readonly string AllRedFormatW = "<color=#FF1F23>{0}</color>";

        /// <summary>
        /// 绿色白底数值
        /// </summary>
        public static readonly string AllGreenFormatW = "<color=#06772f>{0}</color>";

        #endregion

        /// <summary>
        /// 青苹果绿
        /// </summary>
        public static readonly UnityEngine.Color NewWhiteActive = new Color32(9, 80, 36, 255);

        /// <summary>
        /// 战力 数值不足
        /// </summary>
        public static readonly UnityEngine.Color powerNotEnough = new Color32(249, 31, 25, 255);

        /// <summary>
        /// 战力 数值充足
        /// </summary>
        public static readonly UnityEngine.Color powerEnough = new Color32(18, 176, 77, 255);

        /// <summary>
        /// 数值背景黑色
        /// </summary>
        public static readonly UnityEngine.Color imageBlack = new Color32(1, 1, 1, 225);

        /// <summary>
        /// 血条 没有颜色
        /// </summary>
        public static readonly string HpBarNoColorSprite = "bar_white";

        /// <summary>
        /// 血条 green
        /// </summary>
        public static readonly UnityEngine.Color HpBarGreen = new Color32(46, 180, 54, 255);

        /// <summary>
        /// 血条 orange
        /// </summary>
        public static readonly UnityEngine.Color HpBarOrange = new Color32(240, 146, 63, 255);

        /// <summary>
        /// 血条 red
        /// </summary>
        public static readonly UnityEngine.Color HpBarRed = new Color32(211, 50, 33, 255);

        /// <summary>
        /// 血条 绿色颜色
        /// </summary>
        public static readonly string HpBarGreenSprite = "bar_main_green";

        /// <summary>
        /// 血条 红色颜色
        /// </summary>
        public static readonly string HpBarRedSprite = "bar_main_red";

        /// <summary>
        /// 血条 黄色颜色
        /// </summary>
        public static readonly string HpBarYellowSprite = "bar_main_yellow";

        /// <summary>
        /// 浅黑色
        /// </summary>
        public static readonly UnityEngine.Color textBlack = new UnityEngine.Color(50 / 255f, 50 / 255f, 50 / 255f);

        /// <summary>
        /// 绿色
        /// </summary>
        public static readonly UnityEngine.Color textGreen = new UnityEngine.Color(35 / 255f, 109 / 255f, 0 / 255f);

        /// <summary>
        /// 黄色描边
        /// </summary>
        public static readonly UnityEngine.Color outLineYellow = new UnityEngine.Color(99 / 255f, 66 / 255f, 11 / 255f);

        /// <summary>
        /// 蓝色描边
        /// </summary>
        public static readonly UnityEngine.Color outLineBlue = new Color(59 / 255f, 107 / 255f, 142 / 255f);

        /// <summary>
        /// B0
        /// 255, 255, 255, 255
        /// </summary>
        public static readonly UnityEngine.Color textColorB0 = new Color32(255, 255, 255, 255);

        /// <summary>
        /// B1
        /// 211, 199, 172, 255
        /// </summary>
        public static readonly UnityEngine.Color textColorB1 = new Color32(211, 199, 172, 255);

        /// <summary>
        /// B2
        /// 119, 119, 119, 255
        /// </summary>
        public static readonly UnityEngine.Color textColorB2 = new Color32(119, 119, 119, 255);

        /// <summary>
        /// B3
        /// 161, 130, 73, 255
        /// </summary>
        public static readonly UnityEngine.Color textColorB3 = new Color32(161, 130, 73, 255);

        /// <summary>
        /// B4
        /// 238, 187, 81, 255
        /// </summary>
        public static readonly UnityEngine.Color textColorB4 = new Color32(238, 187, 81, 255);

        /// <summary>
        /// B5
        /// 57, 55, 60, 255
        /// </summary>
        public static readonly UnityEngine.Color textColorB5 = new Color32(57, 55, 60, 255);

        /// <summary>
        /// B6
        /// 50, 177, 108, 255
        /// </summary>
        public static readonly UnityEngine.Color textColorB6 = new Color32(50, 177, 108, 255);

        /// <summary>
        /// B7
        /// 228, 28, 56, 255
        /// </summary>
        public static readonly UnityEngine.Color textColorB7 = new Color32(228, 28, 56, 255);

        /// <summary>
        /// B8
        /// 223, 181, 71, 255
        /// </summary>
        public static readonly UnityEngine.Color textColorB8 = new Color32(223, 181, 71, 255);

        /// <summary>
        /// W1
        /// 39,34,37,255
        /// </summary>
        public static readonly UnityEngine.Color textColorW1 = new Color32(39, 34, 37, 255);

        /// <summary>
        /// W2
        /// 82,80,94,255
        /// </summary>
        public static readonly UnityEngine.Color textColorW2 = new Color32(82, 80, 94, 255);

        /// <summary>
        /// W3
        /// 128,129,140,255
        /// </summary>
        public static readonly UnityEngine.Color textColorW3 = new Color32(128, 129, 140, 255);

        /// <summary>
        /// W4
        /// 188,139,18,255
        /// </summary>
        public static readonly UnityEngine.Color textColorW4 = new Color32(188, 139, 18, 255);

        /// <summary>
        /// W5
        /// 49,102,202,255
        /// </summary>
        public static readonly UnityEngine.Color textColorW5 = new Color32(49, 102, 202, 255);

        /// <summary>
        /// T0 green
        /// 36, 206, 64, 255
        /// </summary>
        public static readonly UnityEngine.Color textColorT0 = new Color32(36, 206, 64, 255);

        /// <summary>
        /// T1 red
        /// 228, 28, 56, 255
        /// </summary>
        public static readonly UnityEngine.Color textColorT1 = new Color32(228, 28, 56, 255);

        /// <summary>
        /// T2 N标记 或 限制
        /// 232, 200, 157, 255
        /// </summary>
        public static readonly UnityEngine.Color textColorT2 = new Color32(232, 200, 157, 255);

        /// <summary>
        /// 技能Skill
        /// </summary>
        public static readonly UnityEngine.Color skillRed = new Color(220f / 255f, 70f / 255f, 70f / 255f, 1);
        /// <summary>
        /// Color does not clamp on construction, so the green and blue above 1 are kept as given.
        /// </summary>
        public static readonly UnityEngine.Color skillWhite = new Color(0f, 0.8568627f, 1.4231373f, 1);
        /// <summary>
        /// Near-black, used for a cost that can be paid; the not-enough colour follows.
        /// </summary>
        public static readonly UnityEngine.Color costEnough = new Color32(8, 8, 8, 255);

        /// <summary>
        /// The companion to costEnough when the cost cannot be paid.
        /// </summary>
        public static readonly UnityEngine.Color costNotEnough = new Color32(221, 75, 75, 255);

        /// <summary>
        /// Opaque dark green, converted from bytes the same way as the other Color32 fields.
        /// </summary>
        public static readonly UnityEngine.Color conditionEnough = new Color32(4, 124, 46, 255);

        /// <summary>
        /// Opaque light grey in byte form.
        /// </summary>
        public static readonly UnityEngine.Color textGrayColor = new Color32(192, 192, 192, 255);

        /// <summary>
        /// Built with float division and three arguments, so alpha is 1; propNoSelectColor is the
        /// unselected counterpart.
        /// </summary>
        public static readonly UnityEngine.Color propSelectColor = new Color((float)126 / 255, (float)53 / 255, (float)20 / 255);

        /// <summary>
        /// Counterpart of propSelectColor for properties that are not selected.
        /// </summary>
        public static readonly UnityEngine.Color propNoSelectColor = new Color((float)74 / 255, (float)76 / 255, (float)92 / 255);

        /// <summary>
        /// Opaque pale colour given in byte form.
        /// </summary>
        public static readonly UnityEngine.Color itemNormal = new Color32(226, 244, 248, 255);

        /// <summary>
        /// The same RGB as soulRingYearNotActive below, but given as bytes rather than float
        /// ratios.
        /// </summary>
        public static readonly UnityEngine.Color partGrayColor = new Color32(51, 49, 58, 255);

        /// <summary>
        /// The same RGBA bytes as mapLeftTabTextDefaultColor below; the two are separate fields.
        /// </summary>
        public static readonly UnityEngine.Color nameNormalColor = new Color32(226, 214, 173, 255);

        /// <summary>
        /// Opaque colour given in byte form.
        /// </summary>
        public static readonly UnityEngine.Color propNameColor = new Color32(143, 153, 172, 255);

        /// <summary>
        /// The same RGBA bytes as powerEnough; unActivationSoulCrystalColor is its inactive
        /// counterpart.
        /// </summary>
        public static readonly UnityEngine.Color activationSoulCrystalColor = new Color32(18, 176, 77, 255);

        /// <summary>
        /// Counterpart of activationSoulCrystalColor for the inactive state.
        /// </summary>
        public static readonly UnityEngine.Color unActivationSoulCrystalColor = new Color32(74, 80, 94, 255);

        /// <summary>
        /// Dark grey used when the level requirement is not reached; the three-argument constructor
        /// gives alpha 1.
        /// </summary>
        public static readonly UnityEngine.Color skillTipsLvNotReach = new Color((float)57 / 255, (float)57 / 255, (float)57 / 255);

        /// <summary>
        /// Counterpart of skillTipsLvNotReach; 255/255 makes green exactly 1.
        /// </summary>
        public static readonly UnityEngine.Color skillTipsLvReach = new Color((float)18 / 255, (float)255 / 255, (float)96 / 255);

        /// <summary>
        /// Grey counterpart of levelEnough below.
        /// </summary>
        public static readonly UnityEngine.Color levelNotEnough = new Color((float)122 / 255, (float)122 / 255, (float)122 / 255);

        /// <summary>
        /// Green shown when the level requirement is met.
        /// </summary>
        public static readonly UnityEngine.Color levelEnough = new Color((float)27 / 255, (float)222 / 255, (float)36 / 255);

        /// <summary>
        /// 族谱 商店
        /// 充足 达成
        /// </summary>
        public static readonly UnityEngine.Color shopReachCondition = new Color(15 / 255f, 89 / 255f, 15 / 255f, 1);

        /// <summary>
        /// 族谱 商店
        /// 不充足 未达成
        /// </summary>
        public static readonly UnityEngine.Color shopInsufficientCondition = new Color(167 / 255f, 26 / 255f, 26 / 255f, 1);

        /// <summary>
        /// 族谱 商店
        /// 红包的颜色 可领取
        /// </summary>
        public static readonly UnityEngine.Color shopCanBuyCodition = new Color(71 / 255f, 38 / 255f, 23 / 255f, 1);

        /// <summary>
        /// The same RGB bytes as shopInsufficientCondition, which is written as float ratios.
        /// </summary>
        public static readonly UnityEngine.Color itemNotEnough = new Color32(167, 26, 26, 255);

        /// <summary>
        /// Near-black counterpart of itemNotEnough.
        /// </summary>
        public static readonly UnityEngine.Color itemEnough = new Color32(24, 25, 37, 255);

        /// <summary>
        /// A format string: string.Format puts the value at {0} inside a colour tag. It carries the
        /// same tag as ExpChaseRedFormat, but each is its own literal.
        /// </summary>
        public static readonly string itemNotEnoughStr = "<color=#f91f19>{0}</color>";

        /// <summary>
        /// 活动经验追回 开服经验追回 数值不足
        /// </summary>
        public static readonly string ExpChaseRedFormat = "<color=#f91f19>{0}</color>";

        /// <summary>
        /// 活动经验追回 开服经验追回 数值足
        /// </summary>
        public static readonly string ExpChaseGreenFormat = "<color=#009E38>{0}</color>";

        /// <summary>
        /// 名人堂 解锁text 
        /// </summary>
        public static readonly UnityEngine.Color famousNpcRed = new Color(160 / 255f, 19 / 255f, 19 / 255f);

        /// <summary>
        /// 名人堂 解锁text
        /// </summary>
        public static readonly UnityEngine.Color famousNpcGreen = new Color(4 / 255f, 123 / 255f, 46 / 255f);

        /// <summary>
        /// 名人堂 图标 未解锁 颜色
        /// </summary>
        public static readonly UnityEngine.Color famousNpcImageLock = new Color(0, 0, 0, 255);

        /// <summary>
        /// 名人堂 文本未解锁颜色 用于亲密度任务未达到的情况
        /// </summary>
        public static readonly UnityEngine.Color famousNpcFriendlyLock = new Color(46 / 255f, 39 / 255f, 38 / 255f, 255);

        /// <summary>
        /// 隐藏武魂槽位颜色 绿
        /// </summary>
        public static readonly UnityEngine.Color hiddenWeaponPartColor1 = new Color(36 / 255f, 119 / 255f, 63 / 255f);

        /// <summary>
        /// 隐藏武魂槽位颜色 蓝
        /// </summary>
        public static readonly UnityEngine.Color hiddenWeaponPartColor2 = new Color(42 / 255f, 75 / 255f, 147 / 255f);

        /// <summary>
        /// 隐藏武魂槽位颜色 紫
        /// </summary>
        public static readonly UnityEngine.Color hiddenWeaponPartColor3 = new Color(96 / 255f, 50 / 255f, 174 / 255f);

        /// <summary>
        /// 隐藏武魂槽位颜色 橙
        /// </summary>
        public static readonly UnityEngine.Color hiddenWeaponPartColor4 = new Color(147 / 255f, 76 / 255f, 25 / 255f);

        /// <summary>
        /// 创角背景颜色
        /// </summary>
        public static readonly UnityEngine.Color createRoleBgGrayColor = new Color((float)50 / 255, (float)50 / 255, (float)50 / 255);

        /// <summary>
        /// 创角职业 卡片图标灰色颜色
        /// </summary>
        public static readonly UnityEngine.Color createRoleGrayColor = new Color((float)30 / 255, (float)30 / 255, (float)30 / 255);

        /// <summary>
        /// 激活魂环文字颜色
        /// </summary>
        public static readonly UnityEngine.Color soulRingYearActive = new UnityEngine.Color((float)179 / 255, (float)179 / 255, (float)166 / 255, 1);

        /// <summary>
        /// 未激活魂环文字颜色
        /// </summary>
        public static readonly UnityEngine.Color soulRingYearNotActive = new UnityEngine.Color((float)51 / 255, (float)49 / 255, (float)58 / 255, 1);

        /// <summary>
        /// 任务条件达成的颜色
        /// </summary>
        public static readonly UnityEngine.Color conditionReachColor = new Color((float)20 / 255, (float)125 / 255, (float)57 / 255, 1);

        /// <summary>
        /// 任务条件没达成的颜色
        /// </summary>
        public static readonly UnityEngine.Color conditionNotReachColor = new Color((float)45 / 255, (float)43 / 255, (float)64 / 255, 1);

        /// <summary>
        /// 章节解锁难度 解锁颜色
        /// </summary>
        public static readonly UnityEngine.Color normalLevelUnlockColor = new Color32(179, 179, 166, 255);

        /// <summary>
        /// 章节解锁难度 未解锁颜色
        /// </summary>
        public static readonly UnityEngine.Color normalLevelLockColor = new Color32(67, 69, 89, 255);

        /// <summary>
        /// 章节解锁难度 当前颜色
        /// </summary>
        public static readonly UnityEngine.Color normalCurLevelColor = new Color32(169, 56, 3, 255);

        /// <summary>
        /// 地图界面 左边Text颜色
        /// </summary>
        public static readonly UnityEngine.Color mapLeftTabTextDefaultColor = new Color32(226, 214, 173, 255);

        #region 援助
        /// <summary>
        /// The same RGBA as conditionNotReachColor (45, 43, 64, fully opaque), stored here in byte
        /// form.
        /// </summary>
        public static readonly UnityEngine.Color TransactionShopLvOrignColor = new Color32(45, 43, 64, 255);
        #endregion



        #region hero作品SRP

        /// <summary>
        /// 魂环可装备物品颜色
        /// </summary>
        private static UnityEngine.Color[] ms_ItemRareBgColors = new UnityEngine.Color[]
        {
            new Color32(255,255,255,180),
            new Color32(42,145,112,180),
            new Color32(73,140,203,180),
            new Color32(124,56,161,180),
            new Color32(178,155,68,180),
            new Color32(255,255,255,180),
            new Color32(237,140,50,180),
        };

        /// <summary>
        /// 魂力石品质
        /// </summary>
        private static UnityEngine.Color[] ms_SoulStoneRareTextColors = new UnityEngine.Color[]
        {
            new Color32(255,255,255,255),
            new Color32(50,216,164,255),
            new Color32(63,186,238,255),
            new Color32(213,95,241,255),
            new Color32(248,214,96,255),
            new Color32(254,163,58,255),
        };

        /// <summary>
        /// 物品Tips 顶部背景颜色
        /// </summary>
        private static UnityEngine.Color[] ms_ItemRareTipsBgColors = new UnityEngine.Color[]
        {
            new Color32(255,255,255,255),
            new Color32(53,93,71,255),
            new Color32(49,90,124,255),
            new Color32(106,51,107,255),
            new Color32(111,106,49,255),
            new Color32(148,94,59,255),
            new Color32(148,94,59,255),
        };

        /// <summary>
        /// 物品Tips 顶部背景颜色上面的Line颜色
        /// </summary>
        private static UnityEngine.Color[] ms_ItemRareTipsBgLineColors = new UnityEngine.Color[]
        {
            new Color32(255,255,255,255),
            new Color32(101,207,124,255),
            new Color32(80,203,245,255),
            new Color32(189,92,238,255),
            new Color32(241,207,90,255),
            new Color32(255,164,57,255),
            new Color32(255,164,57,255),
        };
        /// <summary>
        /// 魂力名称 颜色
        /// </summary>
        private static UnityEngine.Color[] s_SoulForceNameColor = new UnityEngine.Color[]
        {
            new Color(1f,236f / 255,139f / 255,1),
            new Color(1f,127f / 255,1f / 255,1),
            new Color(1f,127f / 255,1f / 255,1),
            new Color(1f,127f / 255,1f / 255,1),
            new Color(1f,127f / 255,1f / 255,1),
            new Color(1f,127f / 255,1f / 255,1),
            new Color(1f,127f / 255,1f / 255,1),
        };

        /// <summary>
        /// NPC头像外边颜色
        /// </summary>
        private static UnityEngine.Color[] s_NpcIconBgFrameColors = new UnityEngine.Color[]
        {
            new Color32(182,194,197,255),
            new Color32(42,145,112,255),
            new Color32(73,140,203,255),
            new Color32(124,56,161,255),
            new Color32(178,155,68,255),
        };

        /// <summary>
        /// NPC相位界面 背面图片
        /// </summary>
        private static UnityEngine.Color[] s_NpcRelationShipImageColors = new UnityEngine.Color[]
        {
            new Color32(160,164,221,255),
            new Color32(182,134,204,255),
            new Color32(225,132,224,255),
            new Color32(225,91,179,255),
            new Color32(236,118,162,255),
            new Color32(241,141,118,255),
            new Color32(245,145,79,255),
            new Color32(247,122,128,255),
            new Color32(241,91,98,255),
            new Color32(238,35,49,255),
        };

        /// <summary>
        /// NPC相位界面 背面文本颜色
        /// </summary>
        private static UnityEngine.Color[] s_NpcRelationShipTextColors = new UnityEngine.Color[]
        {
            new Color32(101,110,229,255),
            new Color32(156,69,195,255),
            new Color32(207,66,205,255),
            new Color32(157,28,113,255),
            new Color32(215,50,112,255),
            new Color32(226,92,61,255),
            new Color32(218,89,3,255),
            new Color32(219,58,66,255),
            new Color32(196,13,22,255),
            new Color32(254,196,200,255),
        };

        #endregion

        #region 功能介绍

        /// <summary>
        /// The Start and End fields are matched by suffix (QinTong, BaiYin, HuangJin, BoJin,
        /// ZuanShi, Wangzhe), one start and one end colour per tier; all are opaque.
        /// </summary>
        public static readonly UnityEngine.Color AchievementStartQinTong = new Color(104 / 255f, 245 / 255f, 150 / 255f, 1);

        /// <summary>
        /// Start colour of the BaiYin pair.
        /// </summary>
        public static readonly UnityEngine.Color AchievementStartBaiYin = new Color(243 / 255f, 241 / 255f, 237 / 255f, 1);

        /// <summary>
        /// Start colour of the HuangJin pair.
        /// </summary>
        public static readonly UnityEngine.Color AchievementStartHuangJin = new Color(249 / 255f, 242 / 255f, 125 / 255f, 1);

        /// <summary>
        /// The bare 1 converts to a float channel of full green; the other channels use float
        /// division.
        /// </summary>
        public static readonly UnityEngine.Color AchievementStartBoJin = new Color(78 / 255f, 1, 211 / 255f, 1);

        /// <summary>
        /// Start colour of the ZuanShi pair.
        /// </summary>
        public static readonly UnityEngine.Color AchievementStartZuanShi = new Color(250 / 255f, 251 / 255f, 251 / 255f, 1);

        /// <summary>
        /// 255f / 255f is exactly 1, so this start colour is opaque white.
        /// </summary>
        public static readonly UnityEngine.Color AchievementStartWangzhe = new Color(1, 255f / 255f, 1, 1);

        /// <summary>
        /// End colour paired with AchievementStartQinTong.
        /// </summary>
        public static readonly UnityEngine.Color AchievementEndQinTong = new Color(103 / 255f, 215 / 255f, 155 / 255f, 1);

        /// <summary>
        /// End colour paired with AchievementStartBaiYin.
        /// </summary>
        public static readonly UnityEngine.Color AchievementEndBaiYin = new Color(239 / 255f, 1, 133 / 255f, 1);

        /// <summary>
        /// End colour paired with AchievementStartHuangJin.
        /// </summary>
        public static readonly UnityEngine.Color AchievementEndHuangJin = new Color(1, 157 / 255f, 36 / 255f, 1);

        /// <summary>
        /// End colour paired with AchievementStartBoJin.
        /// </summary>
        public static readonly UnityEngine.Color AchievementEndBoJin = new Color(250 / 255f, 239 / 255f, 128 / 255f, 1);

        /// <summary>
        /// End colour paired with AchievementStartZuanShi.
        /// </summary>
        public static readonly UnityEngine.Color AchievementEndZuanShi = new Color(129 / 255f, 254 / 255f, 1, 1);

        /// <summary>
        /// End colour paired with AchievementStartWangzhe.
        /// </summary>
        public static readonly UnityEngine.Color AchievementEndWangzhe = new Color(1, 110 / 255f, 192 / 255f, 1);

        #endregion

        #region 任务修改
        /// <summary>
        /// Name colours for three task kinds (main, sub and other), each opaque and built with
        /// float division.
        /// </summary>
        public static readonly UnityEngine.Color TaskMainNameColor = new Color(245 / 255f, 221 / 255f, 103 / 255f, 1);

        /// <summary>
        /// Name colour for sub tasks.
        /// </summary>
        public static readonly UnityEngine.Color TaskSubNameColor = new Color(93 / 255f, 223 / 255f, 136 / 255f, 1);

        /// <summary>
        /// Name colour for other tasks.
        /// </summary>
        public static readonly UnityEngine.Color TaskOtherNameColor = new Color(237 / 255f, 212 / 255f, 174 / 255f, 1);
        #endregion

        /// <summary>
        /// 读取颜色的工具类 防止函数内部new由GC问题
        /// </summary>
        private static ParamReader m_ParamReader = new ParamReader();

        /// <summary>
        ///  没有颜色
        /// </summary>
        public static readonly UnityEngine.Color[] EmptyColorArray = new UnityEngine.Color[0];

    }
    #endregion
}
