/*
 * Builds simple Android widgets in code and turns text into a mix of plain characters and hex code
 * points. The widget helpers each create a view with LinearLayout parameters that fill the
 * parent's width; EncodeEmoji walks the string by code point and writes each symbol as " 0xHEX"
 * followed by one space.
 */
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using TalvoMex.Droid.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace TalvoMex.Droid.Views
{
    public static class ViewHelper
    {
        public static TextView CreateTextView(Context context, string text)
        {
            return new TextView(context)
            {
                Text = text,
                Typeface = Helper.GetCustomRegularFont(),
                LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent,
                ViewGroup.LayoutParams.WrapContent)
            };
        }

        /// <summary>
        /// width is the thickness in pixels: horizontal gives a full-width bar width pixels tall,
        /// vertical gives a full-height bar width pixels wide.
        /// </summary>
        public static TextView CreateSeperator(Context context, bool horizontal = true, int width = 2)
        {
            var view = new TextView(context)
            {
                LayoutParameters = horizontal
                ? new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, width)
                : new LinearLayout.LayoutParams(width, ViewGroup.LayoutParams.MatchParent)
            };
            view.SetBackgroundColor(Color.Gray);
            return view;
        }

        public static RadioButton CreateRadioButton(Context context, string text)
        {
            RadioButton radio = new RadioButton(context)
            {
                LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent,
                      ViewGroup.LayoutParams.WrapContent)
            };
            radio.SetText(text, TextView.BufferType.Normal);
            return radio;
        }

        public static CheckBox CreateCheckbox(Context context, string text)
        {
            CheckBox checkBox = new CheckBox(context)
            {
                LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent,
                      ViewGroup.LayoutParams.WrapContent)
            };
            checkBox.SetText(text, TextView.BufferType.Normal);
            return checkBox;
        }

        /// <summary>
        /// Letters, digits and whitespace are kept as they are; any other code point becomes " 0x"
        /// plus its hex value and a trailing space. Example: "a!" gives "a 0x21 ", and "!!" gives "
        /// 0x21 0x21 ".
        /// </summary>
        public static string EncodeEmoji(string comment)
        {
            String result = string.Empty;
            try
            {
                int codePoint = 0;

                var codes = new List<StringBuilder>();

                // Steps two chars over a surrogate pair so an emoji outside the basic plane is
                // read as one code point.
                for (var i = 0; i < comment.Length; i += char.IsSurrogatePair(comment, i) ? 2 : 1)
                {
                    var c = comment[i];
                    if (char.IsLetterOrDigit(c) || char.IsWhiteSpace(c))
                    {
                        codes.Add(new StringBuilder(c.ToString()));
                    }
                    else
                    {
                        // Joins a surrogate pair into one value; for a lone surrogate this throws,
                        // and the method returns an empty string.
                        codePoint = char.ConvertToUtf32(comment, i);

                        var hexCode = codePoint.ToString("X");

                        // hexCode is already a string, so the X specifier has no effect and the
                        // digits are inserted as they are.
                        StringBuilder hexChars = new StringBuilder().AppendFormat(" 0x{0:X}", hexCode);
                        var currentCode = codes.LastOrDefault();
                        // Drops a lone space before the new code, so adjacent symbols share one
                        // separator; this also removes a real space typed just before a symbol,
                        // turning "a !" into "a 0x21 ".
                        if (currentCode != null && currentCode.ToString() == " ")
                        {
                            codes.RemoveAt(codes.Count-1);
                        }
                        codes.Add(hexChars);
                        codes.Add(new StringBuilder(" "));
                        
                    }
                }
                result = String.Join("", codes);
            }
            catch (Exception ex)
            {

            }

            // Any exception, including a null comment, leaves result as the empty string.
            return result;
        }
    }
}
