namespace RalriTor
{
    /// <summary>
    /// Plain data holder; both value fields start as the text "0".
    /// </summary>
    public class DataRowView
    {
        public int index = 0;
        public string Format = "";
        public string value = "0";
        public string Rawvalue = "0";

    }
}
