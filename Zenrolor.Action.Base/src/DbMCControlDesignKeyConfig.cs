/*
 * Converts between bracketed dotted keys such as "[Src].[Orders].[Name]" and their parts.
 * DbMCSource and DbMCControl use it to parse TableName and MCKey and to rebuild DbMCKey.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Zenrolor.Action.Base
{
    public class DbMCControlDesignKeyConfig
    {
        public String[] SplitKey(string ss)
        {
            List<string> keys = new List<string>();
            if (!string.IsNullOrWhiteSpace(ss))
            {
                // Splitting on "].[" leaves a "[" on the first part and a "]" on the last, which
                // the checks below remove. For example, "[A].[B].[C]" splits into "[A", "B", "C]"
                // and ends as A, B, C. A key without brackets, such as "Name", comes back as one
                // part.
                string[] ss_ = ss.Split(new string[] { "].[" }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string s_ in ss_)
                {
                    string s = s_.Trim();
                    if (s.StartsWith("["))
                    {
                        s = s.Substring(1);
                    }
                    if (s.EndsWith("]"))
                    {
                        s = s.Substring(0, s.Length - 1);
                    }
                    keys.Add(s);
                }
            }

            return keys.ToArray();
        }

        public String ToString(string[] ss)
        {
            StringBuilder sb = new StringBuilder("[");
            foreach (string s in ss)
            {
                if (!string.IsNullOrWhiteSpace(s))
                {
                    sb.Append(s.Trim()).Append("].[");
                }
            }

            // Each non-blank trimmed part is followed by "].[", so the trailing ".[" is cut off.
            // For example, ["A","B"] builds "[A].[B].[" and returns "[A].[B]". With no usable
            // parts only "[" remains, and the result is an empty string.
            if (sb.Length > 2)
            {
                sb.Remove(sb.Length - 2, 2);
                return sb.ToString();
            }
            else
            {
                return string.Empty;
            }
        }
    }
}
