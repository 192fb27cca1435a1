namespace XingNet.Web.Model.Fields_User
{
    /// <summary>
    /// The user fields that a request may ask for
    /// </summary>
    public enum Fields
    {
        None
    }
}
