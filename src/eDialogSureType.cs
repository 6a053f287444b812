/// <summary>
/// An enum with a single member, eXoaMail, numbered zero.
/// </summary>
public enum eDialogSureType
{
    eXoaMail
}
