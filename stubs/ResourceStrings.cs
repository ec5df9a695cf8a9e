// Stand-in for the product's hidden-string table, which is not in this repository and is not
// decoded. Each id gives the token "s" followed by its digits without the sign: the same id always
// gives the same text, no text is recovered, and the token is a plain XML name.
internal static class ResourceStrings
{
    internal static string ckz(int id)
    {
        return "s" + ((long)id < 0 ? -(long)id : id);
    }
}
