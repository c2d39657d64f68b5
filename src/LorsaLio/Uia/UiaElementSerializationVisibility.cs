namespace LorsaLio.Uia
{
    /// <summary>
    /// Hidden is value zero, so it is what an unset field holds.
    /// </summary>
    public enum UiaElementSerializationVisibility
    {
        Hidden,
        Visible
    }
}
