using System.Collections.Generic;
using System.Globalization;

namespace Com
{
    /// <summary>
    /// Reads the tokens of a delimited string in order. Splitter '\0' means the default
    /// separators (',', ';' and '|'); tokens are trimmed, empty ones are kept. A read past the
    /// last token, or of a token that isn't a number, gives 0 or "".
    /// </summary>
    public class ParamReader
    {
        private static readonly char[] s_DefaultSplitters = { ',', ';', '|' };
        private readonly char[] m_Splitter = new char[1];
        private string[] m_Tokens = new string[0];
        private int m_Index;

        public void SetStr(string str, char splitter)
        {
            m_Index = 0;
            if (string.IsNullOrEmpty(str))
            {
                m_Tokens = new string[0];
                return;
            }
            char[] splitters = s_DefaultSplitters;
            if (splitter != '\0')
            {
                m_Splitter[0] = splitter;
                splitters = m_Splitter;
            }
            m_Tokens = str.Split(splitters);
            for (int i = 0; i < m_Tokens.Length; i++)
            {
                m_Tokens[i] = m_Tokens[i].Trim();
            }
        }

        public int Count()
        {
            return m_Tokens.Length;
        }

        public bool HasData()
        {
            return m_Index < m_Tokens.Length;
        }

        public string ReadString()
        {
            return HasData() ? m_Tokens[m_Index++] : string.Empty;
        }

        public int ReadInt()
        {
            int value;
            int.TryParse(ReadString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
            return value;
        }

        public float ReadFloat()
        {
            float value;
            float.TryParse(ReadString(), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
            return value;
        }
    }
}
