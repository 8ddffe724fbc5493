/*
 * Uniform reply envelope: Func_Proc sets ReturnCode to "0" on success and "-1" on failure,
 * ReturnMsg to "成功" or the handler's message, and Data to the handler's result.
 */
namespace PrideVex.InnerData
{
    /// <summary>
    /// 接口统一返回数据
    /// </summary>
    public class R_Innner_Resp
    {
        private string returnCode;
        /// <summary>
        /// 错误码
        /// </summary>
        public string ReturnCode
        {
            get { return returnCode; }
            set { returnCode = value; }
        }
        private string returnMsg;
        /// <summary>
        /// 错误信息
        /// </summary>
        public string ReturnMsg
        {
            get { return returnMsg; }
            set { returnMsg = value; }
        }
        private string status;
        /// <summary>
        /// 接口返回结果
        /// </summary>
        public string Status
        {
            get { return status; }
            set { status = value; }
        }
        /// <summary>
        /// Untyped, so it carries whichever result object a handler produced, or null.
        /// </summary>
        private object data;
        /// <summary>
        /// 返回数据
        /// </summary>
        public object Data
        {
            get { return data; }
            set { data = value; }
        }

    }
}
