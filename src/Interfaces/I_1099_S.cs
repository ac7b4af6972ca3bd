namespace FireFormInterfaces.Forms2023
{
    /// <summary>
    /// Marks the data of one 2023 Form 1099-S.
    /// </summary>
    public interface I_1099_S
    {
    }
}
