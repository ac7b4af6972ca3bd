namespace FireFormInterfaces
{
    /// <summary>
    /// One template field and the text it gets.
    /// </summary>
    public class FieldData
    {
        public string Name { get; set; }

        public string Value { get; set; }

        public FieldData Clone()
        {
            return new FieldData { Name = Name, Value = Value };
        }
    }
}
