/*
 * Holds one tip's data as string lists of titles, body texts and button labels.
 */
using System.Collections.Generic;

//提示文本(Data/tipLibrary)
public class TipsConfigInfo
{
    public TipsData InfoData;

    public class TipsData
    {
        public List<string> title;
        public List<string> text;
        public List<string> btnArray;
    }
}
