public static class NorvitiaExtensions
{
    public static void SetText(this UILabel st, string txt)
    {
        st.text = txt;
    }
}
