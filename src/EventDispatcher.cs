public class EventDispatcher
{
    /// <summary>
    /// Người chơi bấm OK ở hộp thoại xác nhận
    /// </summary>
    public System.Action<eDialogSureType> EventDialogConfirm;
}
