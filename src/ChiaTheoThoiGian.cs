/// <summary>
/// Kiểu chia bài; bàn không chọn kiểu chia (0, 1) thì gửi IS_Nothing
/// </summary>
public enum ChiaTheoThoiGian
{
    IS_Nothing = 2
}
