// Replaces the maker's CommonService library (CommonService.PubData): a message with its code.
namespace CommonService.PubData
{
    public class MsgInfo
    {
        public string Code { get; set; }
        public string Message { get; set; }
    }

    public static class ErrorMsg
    {
        public static MsgInfo E2001(string message)
        {
            return new MsgInfo { Code = "E2001", Message = message };
        }
    }
}
