namespace Days.ClientApplication
{
    /// <summary>
    /// A tag offered by a smart search box: its id (for the asset-type category, the number of
    /// the type) and its shown name.
    /// </summary>
    public class TagClass
    {
        public TagClass(ulong tagID, string name)
        {
            TagID = tagID;
            Name = name;
        }

        public ulong TagID { get; }
        public string Name { get; }

        public override string ToString() => Name;
    }
}
