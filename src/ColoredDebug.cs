/*
 * Logs messages to the Unity console, passing each bracketed span through FormatString with a
 * "color:" argument and giving the spans their colors in order.
 */
using System;
using UnityEngine;

namespace CyreLor
{
    public static class ColoredDebug
    {
        /// <summary>
        /// Wraps the whole message in brackets so the one color covers all of it.
        /// </summary>
        public static void Log(object msg, UnityEngine.Object context, RichColor color)
        {
            Log("[" + msg + "]", context, color.ToStringColor());
        }

        public static void Log(object msg, UnityEngine.Object context, params string[] colors)
        {
            string str = msg.ToString();

            // Splitting on '[' gives the leading plain text plus one piece per opening bracket.
            // For example, "Hit [Head] for [20]" yields "Hit ", "Head] for " and "20]", so it
            // needs two colors.
            string[] aStr = str.Split('[');


            string txt = aStr[0];


            // When there are fewer colors than brackets, the counts are logged and the raw message
            // is printed unchanged.
            if (colors.Length < aStr.Length - 1)
            {
                Debug.Log("Parts: " + aStr.Length + "; Colors: " + colors.Length);

                txt = str;

                if(colors.Length>0)
                {
                    str.FormatString("color:" + colors[0]);
                }     
            }
            else
            {
                for (int i = 1; i < aStr.Length; i++)
                {
                    string s = aStr[i];

                    // Text before ']' gets colors[i - 1] and the text after it is appended plain.
                    // The example prints "Hit ", a colored "Head", " for " and a colored "20".
                    string[] aS = s.Split(']');

                    if (aS.Length > 0)
                    {
                        txt += aS[0].FormatString("color:" + colors[i - 1]);

                        if (aS.Length > 1)
                        {
                            txt += aS[1];
                        }
                    }
                    else
                    {
                        txt += s;
                    }
                }
            }

            Debug.Log(txt, context);
        }
    }
}
