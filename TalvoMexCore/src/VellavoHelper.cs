/*
 * Static helpers used across the app. They cover file paths and names built from URLs, URL query
 * parsing, device and user details, JSON deep copy, id parsing, the fixed language list, resetting
 * question answers and splitting packed field values. A pair of emoji routines turns chosen
 * Unicode symbol ranges into " 0x<hex>" words and back. Both use the same ranges: a character is
 * written as hex only when it falls in one of them, and only such hex words become characters
 * again. Both swallow exceptions and then return an empty string.
 */
using Calnetro.Core.Core;
using TalvoMex.Core.CommonBusiness;
using Calnetro.Core.CommonBusiness.Contract.Dto;
using Plugin.DeviceInfo;
using Plugin.VersionTracking;
using Calnetro.Core.Files;
using System;
using System.Linq;
using System.Collections.Generic;
using TalvoMex.Core.Security.Contract.Dto;
using Newtonsoft.Json;
using TalvoMex.Core.Course.Contract.Dto;
using System.Text;
using System.Text.RegularExpressions;

namespace TalvoMex.Core
{
    public static class VellavoHelper
    {
        public static bool IsBusy { get; set; }
        /// <summary>
        /// Names the local file after the id plus the URL's extension, but only when that
        /// extension, dot included, is at most four characters. Id "7" with ".../clip.mp4" gives
        /// "7.mp4", while ".jpeg" (five characters) gives plain "7". The resolved IFileHelper then
        /// turns the name into a full path.
        /// </summary>
        public static string GetPathForFile(string id, string url)
        {
            string extension = url.Substring(url.LastIndexOf('.'));
            string uFile;
            if (!string.IsNullOrEmpty(extension) && extension.Length <= 4)
            {
                uFile = id + extension;
            }
            else
            {
                uFile = id;
            }
            return Resolver.CurrentResolver.Resolve<IFileHelper>().FullPath(uFile);
        }
        /// <summary>
        /// Returns everything from the last dot on, dot included, so "b.tar.gz" gives ".gz".
        /// </summary>
        public static string GetExtension(string url)
        {
            return url.Substring(url.LastIndexOf('.'));
        }
        /// <summary>
        /// Returns the text after the last slash. A URL ending in a slash gives an empty string,
        /// and one with no slash comes back whole.
        /// </summary>
        public static string GetFileName(string url)
        {
            return url.Substring(url.LastIndexOf('/') + 1);
        }
        /// <summary>
        /// Builds the output as a list of pieces so that a space piece can be removed after it was
        /// added. Letters, digits and whitespace pass through unchanged. Any other character whose
        /// code point is in a listed range becomes " 0x&lt;hex&gt;" plus a space, and replaces a
        /// lone space piece just before it. Anything else is kept and followed by a space. "Hi 😀"
        /// gives "Hi 0x1F600 ", and "a.b" gives "a. b". A null comment or any exception yields an
        /// empty string.
        /// </summary>
        public static string EncodeEmoji(string comment)
        {
            string finalVal = string.Empty;
            try
            {
                int codePoint = 0;
                List<StringBuilder> builder = new List<StringBuilder>();
                for (int index = 0; index < comment.Length; index++)
                {
                    char current = comment[index];
                    if (Char.IsLetterOrDigit(current) || Char.IsWhiteSpace(current))
                    {
                        builder.Add(new StringBuilder(current.ToString()));
                    }
                    else
                    {
                        // An unpaired surrogate has no code point of its own and is kept as it is.
                        codePoint = Char.IsSurrogate(current) && !Char.IsSurrogatePair(comment, index) ? current : Char.ConvertToUtf32(comment, index);
                        // Parsing the hex text back gives the same value as codePoint, and that
                        // value drives the range tests below.
                        var hex = codePoint.ToString("X");
                        int hexToInt = Int32.Parse(
                          hex,
                          System.Globalization.NumberStyles.HexNumber);                                              
                        // AppendFormat inserts the hex string as it is, so the piece reads "
                        // 0x1F600", with a leading space.
                        StringBuilder encoded = new StringBuilder().AppendFormat(" 0x{0:X}", hex);
                        if ((hexToInt >= 0x1F100 && hexToInt <= 0x1F1FF) || //EnclosedAlphanumericSupplement
                            (hexToInt >= 0x1F600 && hexToInt <= 0x1F64F) || //Emoticons
                            (hexToInt >= 0x2700 && hexToInt <= 0x27BF) || //Dingbats
                            (hexToInt >= 0x1F680 && hexToInt <= 0x1F6FF) || //Transport And Map
                            (hexToInt >= 0x2460 && hexToInt <= 0x24FF) || //Enclosed Alphanumerics
                            (hexToInt >= 0x1F300 && hexToInt <= 0x1F5FF) || //Miscellaneous Symbols And Pictographs
                            (hexToInt >= 0x2190 && hexToInt <= 0x21FF) || //Arrows
                            (hexToInt >= 0x1F200 && hexToInt <= 0x1F2FF) || //Enclosed Ideographic Supplement
                            (hexToInt >= 0x2600 && hexToInt <= 0x26FF) || //Miscellaneous Symbols
                            (hexToInt >= 0x2000 && hexToInt <= 0x206F) || //General Punctuation
                            (hexToInt >= 0x2B00 && hexToInt <= 0x2BFF) || //Miscellaneous Symbols and Arrows
                            (hexToInt >= 0x3000 && hexToInt <= 0x303F) || //CJK Symbols And Punctuation
                            (hexToInt >= 0x25A0 && hexToInt <= 0x25FF) || //Geometric Shapes
                            (hexToInt >= 0x2300 && hexToInt <= 0x23FF) || //Miscellaneous Technical
                            (hexToInt >= 0x1F0A0 && hexToInt <= 0x1F0FF) || //PlayingCards
                            (hexToInt >= 0x1F000 && hexToInt <= 0x1F02F) || //Mahjong Tiles
                            (hexToInt >= 0x20A0 && hexToInt <= 0x20CF) || //Currency Symbols
                            (hexToInt >= 0x1780 && hexToInt <= 0x17FF) || //Khmer symbols
                            (hexToInt >= 0x2100 && hexToInt <= 0x214F) || (hexToInt >= 0x2200 && hexToInt <= 0x22FF)) //Mathematical Operators
                        {
                            var previous = builder.LastOrDefault();
                            if (previous != null && previous.ToString() == " ") { builder.RemoveAt(builder.Count - 1); }
                            builder.Add(encoded);
                            builder.Add(new StringBuilder(" "));
                        }
                        else
                        {
                            builder.Add(new StringBuilder(current.ToString()));
                            builder.Add(new StringBuilder(" "));
                        }

                    }

                    // Skips the low surrogate after a pair, since ConvertToUtf32 already read both
                    // halves.
                    index += Char.IsSurrogatePair(comment, index) ? 1 : 0;
                }
                finalVal = string.Join("", builder);
            }
            catch (Exception)
            {
            }
            return finalVal;
        }

        /// <summary>
        /// Splits on single spaces, so each empty word stands for one space and is put back as " ".
        /// An ordinary word is kept with a space after it. A "0x" hex word inside the ranges
        /// becomes its character and removes a lone space written just before it. "Hi 0x1F600 "
        /// splits into "Hi", "0x1F600" and "", which gives "Hi😀 ". A null input or any failure,
        /// such as a hex word too large for an int, returns an empty string.
        /// </summary>
        public static string DecodeEmoji(string txt)
        {
            string finalVal = string.Empty;
            try
            {
                string[] strEncodedEmoji = txt.Split(' ');
                List<string> strArr = new List<string>();
                foreach (string hex in strEncodedEmoji)
                {
                    if (hex != "")
                    {
                        // Only a hex word with the "0x" prefix EncodeEmoji writes is treated as an
                        // encoded code point, so a plain word such as "face" or "1234" stays text.
                        if (hex.StartsWith("0x") && OnlyHexInString(hex))
                        {
                            // Convert.ToInt32 with base 16 accepts the "0x" prefix, so the word is
                            // parsed without stripping it.
                            int hexToInt = Convert.ToInt32(hex, 16);
                            if ((hexToInt >= 0x1F100 && hexToInt <= 0x1F1FF) || //EnclosedAlphanumericSupplement
                            (hexToInt >= 0x1F600 && hexToInt <= 0x1F64F) || //Emoticons
                            (hexToInt >= 0x2700 && hexToInt <= 0x27BF) || //Dingbats
                            (hexToInt >= 0x1F680 && hexToInt <= 0x1F6FF) || //Transport And Map
                            (hexToInt >= 0x2460 && hexToInt <= 0x24FF) || //Enclosed Alphanumerics
                            (hexToInt >= 0x1F300 && hexToInt <= 0x1F5FF) || //Miscellaneous Symbols And Pictographs
                            (hexToInt >= 0x2190 && hexToInt <= 0x21FF) || //Arrows
                            (hexToInt >= 0x1F200 && hexToInt <= 0x1F2FF) || //Enclosed Ideographic Supplement
                            (hexToInt >= 0x2600 && hexToInt <= 0x26FF) || //Miscellaneous Symbols
                            (hexToInt >= 0x2000 && hexToInt <= 0x206F) || //General Punctuation
                            (hexToInt >= 0x2B00 && hexToInt <= 0x2BFF) || //Miscellaneous Symbols and Arrows
                            (hexToInt >= 0x3000 && hexToInt <= 0x303F) || //CJK Symbols And Punctuation
                            (hexToInt >= 0x25A0 && hexToInt <= 0x25FF) || //Geometric Shapes
                            (hexToInt >= 0x2300 && hexToInt <= 0x23FF) || //Miscellaneous Technical
                            (hexToInt >= 0x1F0A0 && hexToInt <= 0x1F0FF) || //PlayingCards
                            (hexToInt >= 0x1F000 && hexToInt <= 0x1F02F) || //Mahjong Tiles
                            (hexToInt >= 0x20A0 && hexToInt <= 0x20CF) || //Currency Symbols
                            (hexToInt >= 0x1780 && hexToInt <= 0x17FF) || //Khmer symbols
                            (hexToInt >= 0x2100 && hexToInt <= 0x214F) || (hexToInt >= 0x2200 && hexToInt <= 0x22FF)) //Mathematical Operators 
                            {
                                string str = Char.ConvertFromUtf32(hexToInt);

                                var previous = strArr.LastOrDefault();
                                if (previous != null && previous == " ") { strArr.RemoveAt(strArr.Count - 1); }

                                strArr.Add(str);
                            }
                            else
                            {
                                var previous = strArr.LastOrDefault();
                                if (previous != null && previous == " ") { strArr.RemoveAt(strArr.Count - 1); }

                                // A "0x" word outside the ranges is kept but loses its following
                                // space, unlike ordinary words below.
                                strArr.Add(hex);
                            }
                        }
                        else
                        {
                            strArr.Add(hex);
                            strArr.Add(" ");
                        }
                    }
                    else
                    {
                        strArr.Add(" ");
                    }
                }
                finalVal = string.Join("", strArr);
            }
            catch (Exception)
            {
            }
            return finalVal;
        }
        /// <summary>
        /// True when the whole text is hex digits with an optional 0x or 0X prefix. "0x1F600" and
        /// "beef" match; "0x" alone and "12g" do not.
        /// </summary>
        public static bool OnlyHexInString(string text)
        {
            return Regex.IsMatch(text, @"\A\b(0[xX])?[0-9a-fA-F]+\b\Z");
        }
        /// <summary>
        /// Returns the "v" query value, so ".../watch?v=abc&amp;t=5" gives "abc". If the query
        /// parses but has no "v", TryGetValue leaves the result null. If parsing returns null, the
        /// empty starting value comes back. A URL the Uri constructor rejects throws here.
        /// </summary>
        public static string ExtractYoutubeId(string url)
        {
            string videoId = "";
            var query = ParseQueryString(new Uri(url));
            if (query != null)
            {
                query.TryGetValue("v", out videoId);
            }
            return videoId;
        }

        /// <summary>
        /// Drops the leading "?", splits on "&amp;" and keeps only parts with exactly one "=",
        /// unescaping key and value. "a=1&amp;flag&amp;b=x%20y" gives a=1 and b="x y". An empty
        /// query gives an empty dictionary. A repeated key makes ToDictionary throw, and then null
        /// is returned.
        /// </summary>
        public static Dictionary<string, string> ParseQueryString(Uri uri)
        {
            try
            {
                return
                    uri.Query.Substring(uri.Query.IndexOf('?') + 1)
                        .Split('&')
                        .Select(o => o.Split('='))
                        .Where(items => items.Count() == 2).ToDictionary(
                            pair => Uri.UnescapeDataString(pair[0]),
                            pair => Uri.UnescapeDataString(pair[1]));
            }
            catch (Exception e)
            {
                return null;
            }
        }

        /// <summary>
        /// Fills the DTO from the device plugins and the version tracker. Username is the stored
        /// current user's PhoneNo and stays unset when there is no stored user. If reading the
        /// idiom throws, DeviceType is left unset and the rest is still returned.
        /// </summary>
        public static AlneliaDeviceInfoDto GetDeviceInfo()
        {
            AlneliaDeviceInfoDto deviceInfo = new AlneliaDeviceInfoDto();
            deviceInfo.OSType = CrossDeviceInfo.Current.Platform.ToString();
            deviceInfo.DeviceModel = CrossDeviceInfo.Current.Model;
            deviceInfo.OSVersion = CrossDeviceInfo.Current.Version;
            var keyDataService = Resolver.CurrentResolver.Resolve<IKeyDataService>();
            var currentUser = keyDataService.Find<UserDto>("CurrentUser");
            deviceInfo.AppVersion = CrossVersionTracking.Current.CurrentVersion;
            if (currentUser != null)
            {
                deviceInfo.Username = currentUser.PhoneNo;
            }
            try
            { deviceInfo.DeviceType = CrossDeviceInfo.Current.Idiom.ToString(); }
            catch (Exception ex)
            { }
            return deviceInfo;
        }
        /// <summary>
        /// Deep copy made by serializing to JSON and reading it back, so the copy holds only what
        /// Json.NET writes and reads for T.
        /// </summary>
        public static T Clone<T>(this T source)
        {
            return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(source));
        }
        /// <summary>
        /// Returns 0 for anything int.TryParse rejects, such as null, "abc" or "99999999999", so
        /// such input looks the same as a parsed zero.
        /// </summary>
        public static int GetId(string id)
        {
            int val = 0;
            int.TryParse(id, out val);
            return val;
        }
        /// <summary>
        /// Builds a new list on each call, with ids running 1 to 4.
        /// </summary>
        public static List<Home.Contract.Dto.Language> GetAppLanguages()
        {
            var languages = new List<Home.Contract.Dto.Language>();
            languages.Add(new Home.Contract.Dto.Language { Id = 1, LangCode = "", LangName = "English" });//1
            languages.Add(new Home.Contract.Dto.Language { Id = 2, LangCode = "hi-IN", LangName = "हिंदी" });//2
            languages.Add(new Home.Contract.Dto.Language { Id = 3, LangCode = "", LangName = "বাংলা" });//3
            languages.Add(new Home.Contract.Dto.Language { Id = 4, LangCode = "", LangName = "ଡିଆ" });//4
            return languages;
        }
        #region Course
        /// <summary>
        /// Clears answer state in place and returns the same instance. It clears the value,
        /// selection and media, and every option's selection. On RHS it clears the scores, the
        /// Is...Ans fields and the physical infrastructure fields. It then recurses into RHS
        /// Question1 to Question3 and into every sub-question.
        /// </summary>
        public static QuestionDto ResetQuestion(this QuestionDto question)
        {
            question.Value = null;
            question.IsSelected = false;
            question.Media = null;
            if (question.Options != null && question.Options.Count > 0)
            {
                foreach (OptionDto option in question.Options)
                {
                    option.IsSelected = false;
                }
            }
            if (question.RHS != null)
            {
                RHSQuestionDto rhs = question.RHS;
                rhs.ExternalScore = null;
                rhs.InternalScore = null;

                rhs.IsChildAns = null;
                rhs.IsStaffAns = null;
                rhs.IsDocumentAns = null;
                rhs.IsObservationAns = null;


                rhs.PhysicalInfraNumber = null;
                rhs.PhysicalInfraArea = null;
                rhs.PhysicalInfraComment = null;

                rhs.Question1?.ResetQuestion();
                rhs.Question2?.ResetQuestion();
                rhs.Question3?.ResetQuestion();
            }
            List<QuestionDto> subQuestions = question.SubQuestions;
            if (subQuestions == null || subQuestions.Count == 0)
                return question;
            foreach (QuestionDto sub in subQuestions)
            {
                sub.ResetQuestion();
            }
            return question;
        }
        #endregion

        #region NamePhone
        /// <summary>
        /// Splits on ";;" and keeps empty parts, so positions hold: "Ann;;555" gives ["Ann","555"]
        /// and "Ann;;" gives ["Ann",""].
        /// </summary>
        public static string[] GetNamePhoneValues(string value)
        {
            return value.Split(new string[] { ";;" }, StringSplitOptions.None);
        }
        #endregion

        #region Custom Question
        /// <summary>
        /// Splits on "||" and keeps empty parts, so "a||||b" gives ["a","","b"].
        /// </summary>
        public static string[] GetQuestionValues(string value)
        {
            return value.Split(new string[] { "||" }, StringSplitOptions.None);
        }
        #endregion
    }
}
