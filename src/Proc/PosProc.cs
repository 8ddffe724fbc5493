/*
 * Entry layer for POS requests built on a common envelope, P_Innner_Request. General parses raw
 * JSON into the envelope, rejects a missing TradeType and hands it to Func_Proc, which routes
 * sale, refund and both query types to the GWK handlers and wraps their result in an
 * R_Innner_Resp. Each Proc_ handler, also callable on its own, converts its input to the envelope
 * by a JSON round trip, reads the envelope's Data into its own typed request, and passes both to
 * the PosBussiness method of the same name. It returns that method's result object and message
 * unchanged, and the handlers share no state.
 */
using PrideVex.Bussiness;
using PrideVex.Data;
using PrideVex.InnerData;
using CommonService;
using CommonService.PubData;
using CommonService.Utils.Common;
using Newtonsoft.Json;
using RestSharp;
using System;

namespace PrideVex.Proc
{
    public class PosProc
    {
        /// <summary>
        /// 通用处理方法
        /// </summary>
        /// <param name="reqObj"></param>
        /// <param name="resObj"></param>
        /// <param name="msgInfo"></param>
        /// <returns></returns>
        public static bool General(object reqObj, out object resObj, out MsgInfo msgInfo)
        {
            resObj = null;
            msgInfo = null;
            // Stays null if parsing throws; the catch returns before it is read.
            P_Innner_Request reqData = null; //接口请求数据

            //取通用接口参数
            try
            {
                // The input is read through ToString(), so it must yield the request as JSON text;
                // a null input throws here and gets the same E2001 reply as bad JSON.
                reqData = JsonHelper.FromJson<P_Innner_Request>(reqObj.ToString());                
            }
            catch (Exception err)
            {
                msgInfo = ErrorMsg.E2001("入参转化失败！");
                return false;
            }

            //接口操作类型
            string TradeType = reqData?.TradeType;
            // A request that reads as null or has an empty TradeType is rejected before dispatch,
            // so Func_Proc never sees a null or empty value.
            if (string.IsNullOrEmpty(TradeType))
            {
                msgInfo = ErrorMsg.E2001("接口操作类型错误！");
                return false;
            }

            return Func_Proc(reqData, out resObj, out msgInfo);
        }

        /// <summary>
        /// Dispatches by TradeType to the shopping-card entries and answers in innerResp (ReturnCode
        /// "0" and the data, or "-1" and the message, with an E2001 msgInfo on failure).
        /// </summary>
        public static bool Func_Proc(P_Innner_Request reqObj, out object resObj, out MsgInfo msgInfo)
        {
            resObj = null;
            string errCode = null;
            bool retFlag = false;
            msgInfo = null;

            R_Innner_Resp innerResp = new R_Innner_Resp();
            object data;
            // reqObj must not be null, which General ensures. Matching is exact and
            // case-sensitive, so "sale" falls to the default error.
            switch (reqObj.TradeType)
            {
                case CommonData.TRADETYPE_SALE:
                    // The whole envelope, not just its Data, is passed on; the handler serializes
                    // it and reads it back, then parses Data a second time into its own request
                    // type.
                    retFlag = Proc_GWKSale(reqObj, out data, out errCode);
                    break;
                case CommonData.TRADETYPE_REFUND:
                    retFlag = Proc_GWKRefund(reqObj, out data, out errCode);
                    break;
                case CommonData.TRADETYPE_QUERY:
                // Both query kinds fall through to one handler with the envelope unchanged, so
                // TradeType still tells them apart after this point.
                case CommonData.TRADETYPE_REFUNDQUERY:
                    retFlag = Proc_GWKQuery(reqObj, out data, out errCode);
                    break;
                default:
                    // Unknown types return before innerResp is filled, so resObj stays null,
                    // unlike handler failures, which still return an envelope.
                    msgInfo = ErrorMsg.E2001("接口操作类型错误！");
                    return false;
            }
            // Unlike the Proc_ handlers, this path hands back the whole envelope as resObj, and it
            // does so on failure too, with the handler's data, possibly null, still attached.
            innerResp.ReturnCode = retFlag ? "0" : "-1";
            innerResp.ReturnMsg = retFlag ? "成功" : errCode;
            innerResp.Data = data;
            resObj = innerResp;
            if (!retFlag)
            {
                // The same handler text goes into both ReturnMsg and the E2001 reply.
                msgInfo = ErrorMsg.E2001(errCode);
            }
            return retFlag;
        }

        #region 外部接口

        /// <summary>
        /// Card inquiry entry: Data must convert to P_CardInquiryInfo, a card number plus its
        /// encryption type. Like every Proc_ handler, it returns PosBussiness's result object
        /// directly, not an R_Innner_Resp.
        /// </summary>
        public static bool Proc_CardInquiryInfo(object reqObj, out object resObj, out string msg)
        {
            resObj = null;
            R_Innner_Resp innerResp = new R_Innner_Resp();
            P_CardInquiryInfo reqData = new P_CardInquiryInfo();
            P_Innner_Request innerReq = new P_Innner_Request();
            try
            {
                // The JSON round trip accepts any input whose serialized shape fits the envelope,
                // a P_Innner_Request or parsed JSON alike; Data is then serialized and read again
                // as the typed request.
                innerReq = JsonHelper.FromJson<P_Innner_Request>(JsonHelper.ToJson(reqObj, true), true);
                reqData = JsonHelper.FromJson<P_CardInquiryInfo>(JsonHelper.ToJson(innerReq.Data, true), true);
            }
            catch (Exception err)
            {
                // Thrown parse errors land here, including a null envelope, which fails at
                // innerReq.Data; input that parses to null without throwing reaches the check
                // below and gets 入参转化失败 instead.
                msg = "入参转化异常！";
                return false;
            }

            if (reqData == null || innerReq == null)
            {
                msg = "入参转化失败！";
                return false;
            }
            else
            {

                bool isSuccess = true;
                object infoObj;
                // Both the flag and msg come straight from PosBussiness and replace the initial
                // true, so this handler adds no payload checks of its own.
                isSuccess = PosBussiness.Proc_CardInquiryInfo(innerReq, reqData, out infoObj, out msg);
                if (isSuccess && infoObj != null)
                {
                    innerResp.ReturnCode = "0";
                    innerResp.ReturnMsg = "成功";
                    innerResp.Data = infoObj;
                }
                else
                {
                    innerResp.ReturnCode = "-1";
                    if (msg != null)
                    {
                        innerResp.ReturnMsg = msg;
                    }
                    else
                    {
                        innerResp.ReturnMsg = "错误";
                    }
                }
                // infoObj is returned even when isSuccess is false, so check the bool before using
                // it.
                resObj = infoObj;
                return isSuccess;
            }
        }

        /// <summary>
        /// Member lookup entry; Data converts to P_MemberSimpleInfo, a type and value pair, in the
        /// same two steps as the other handlers.
        /// </summary>
        public static bool Proc_MemberSimpleInfo(object reqObj, out object resObj, out string msg)
        {
            resObj = null;
            R_Innner_Resp innerResp = new R_Innner_Resp();
            P_MemberSimpleInfo reqData = new P_MemberSimpleInfo();
            P_Innner_Request innerReq = new P_Innner_Request();
            try
            {
                innerReq = JsonHelper.FromJson<P_Innner_Request>(JsonHelper.ToJson(reqObj, true), true);
                reqData = JsonHelper.FromJson<P_MemberSimpleInfo>(JsonHelper.ToJson(innerReq.Data, true), true);
            }
            catch (Exception err)
            {
                msg = "入参转化异常！";
                return false;
            }

            if (reqData == null || innerReq == null)
            {
                msg = "入参转化失败！";
                return false;
            }
            else
            {

                bool isSuccess = true;
                object infoObj;
                // The flag and msg are taken from PosBussiness as they are; nothing here checks
                // the type or value first.
                isSuccess = PosBussiness.Proc_MemberSimpleInfo(innerReq, reqData, out infoObj, out msg);
                if (isSuccess && infoObj != null)
                {
                    innerResp.ReturnCode = "0";
                    innerResp.ReturnMsg = "成功";
                    innerResp.Data = infoObj;
                }
                else
                {
                    innerResp.ReturnCode = "-1";
                    if (msg != null)
                    {
                        innerResp.ReturnMsg = msg;
                    }
                    else
                    {
                        innerResp.ReturnMsg = "错误";
                    }
                }
                // resObj is whatever PosBussiness produced, possibly null even on success.
                resObj = infoObj;
                return isSuccess;
            }
        }

        /// <summary>
        /// Coupon lookup entry; Data converts to P_CouponSn, which carries only the serial number,
        /// and nothing here checks that the serial is non-empty.
        /// </summary>
        public static bool Proc_CouponSn(object reqObj, out object resObj, out string msg)
        {
            resObj = null;
            msg = "";
            R_Innner_Resp innerResp = new R_Innner_Resp();
            P_CouponSn reqData = new P_CouponSn();
            P_Innner_Request innerReq = new P_Innner_Request();
            try
            {
                innerReq = JsonHelper.FromJson<P_Innner_Request>(JsonHelper.ToJson(reqObj, true), true);
                reqData = JsonHelper.FromJson<P_CouponSn>(JsonHelper.ToJson(innerReq.Data, true), true);
            }
            catch (Exception err)
            {
                // An exception in either parse step gives this message, and it does not record
                // which step failed.
                msg = "入参转化异常！";
                return false;
            }

            if (reqData == null || innerReq == null)
            {
                msg = "入参转化失败！";
                return false;
            }
            else
            {

                bool isSuccess = true;
                object infoObj;
                // The envelope is passed too, so PosBussiness gets the store, till and credentials
                // along with the serial.
                isSuccess = PosBussiness.Proc_CouponSn(innerReq, reqData, out infoObj, out msg);
                if (isSuccess && infoObj != null)
                {
                    innerResp.ReturnCode = "0";
                    innerResp.ReturnMsg = "成功";
                    innerResp.Data = infoObj;
                }
                else
                {
                    innerResp.ReturnCode = "-1";
                    if (msg != null)
                    {
                        innerResp.ReturnMsg = msg;
                    }
                    else
                    {
                        innerResp.ReturnMsg = "错误";
                    }
                }
                resObj = infoObj;
                return isSuccess;
            }
        }

        /// <summary>
        /// Coupon list entry; the P_CouponList filters stay comma-joined text here, e.g.
        /// couponStatus "1,3" is passed on untouched.
        /// </summary>
        public static bool Proc_CouponList(object reqObj, out object resObj, out string msg)
        {
            resObj = null;
            msg = "";
            P_CouponList reqData = new P_CouponList();
            P_Innner_Request innerReq = new P_Innner_Request();
            R_Innner_Resp innerResp = new R_Innner_Resp();
            try
            {
                innerReq = JsonHelper.FromJson<P_Innner_Request>(JsonHelper.ToJson(reqObj, true), true);
                reqData = JsonHelper.FromJson<P_CouponList>(JsonHelper.ToJson(innerReq.Data, true), true);
            }
            catch (Exception err)
            {
                msg = "入参转化异常！";
                return false;
            }

            if (reqData == null || innerReq == null)
            {
                // Reached when a parse yields null without throwing.
                msg = "入参转化失败！";
                return false;
            }
            else
            {

                bool isSuccess = true;
                object infoObj;
                // PosBussiness gets both the envelope and the typed filters; memberId, mallId and
                // shopId are not checked here.
                isSuccess = PosBussiness.Proc_CouponList(innerReq, reqData, out infoObj, out msg);
                if (isSuccess && infoObj != null)
                {
                    innerResp.ReturnCode = "0";
                    innerResp.ReturnMsg = "成功";
                    innerResp.Data = infoObj;
                }
                else
                {
                    innerResp.ReturnCode = "-1";
                    if (msg != null)
                    {
                        innerResp.ReturnMsg = msg;
                    }
                    else
                    {
                        innerResp.ReturnMsg = "错误";
                    }
                }
                resObj = infoObj;
                return isSuccess;
            }
        }

        /// <summary>
        /// Coupon write-back entry; its P_CouponWriteBack payload holds the goods lines and, for a
        /// reversal, the original flow number, and all of it is passed on without checks.
        /// </summary>
        public static bool Proc_CouponWriteBack(object reqObj, out object resObj, out string msg)
        {
            resObj = null;
            msg = "";
            P_CouponWriteBack reqData = new P_CouponWriteBack();
            P_Innner_Request innerReq = new P_Innner_Request();
            R_Innner_Resp innerResp = new R_Innner_Resp();
            try
            {
                innerReq = JsonHelper.FromJson<P_Innner_Request>(JsonHelper.ToJson(reqObj, true), true);
                reqData = JsonHelper.FromJson<P_CouponWriteBack>(JsonHelper.ToJson(innerReq.Data, true), true);
            }
            catch (Exception err)
            {
                msg = "入参转化异常！";
                return false;
            }

            if (reqData == null || innerReq == null)
            {
                msg = "入参转化失败！";
                return false;
            }
            else
            {

                bool isSuccess = true;
                object infoObj;
                // Success here reflects only PosBussiness's answer; the string amounts in the
                // payload are not parsed before the call.
                isSuccess = PosBussiness.Proc_CouponWriteBack(innerReq, reqData, out infoObj, out msg);
                if (isSuccess && infoObj != null)
                {
                    innerResp.ReturnCode = "0";
                    innerResp.ReturnMsg = "成功";
                    innerResp.Data = infoObj;
                }
                else
                {
                    innerResp.ReturnCode = "-1";
                    if (msg != null)
                    {
                        innerResp.ReturnMsg = msg;
                    }
                    else
                    {
                        innerResp.ReturnMsg = "错误";
                    }
                }
                resObj = infoObj;
                return isSuccess;
            }
        }
        /// <summary>
        /// Batch write-back entry, parsed in the same two steps with P_CouponBatchWriteBack as the
        /// payload type.
        /// </summary>
        public static bool Proc_CouponBatchWriteBack(object reqObj, out object resObj, out string msg)
        {
            resObj = null;
            msg = "";
            P_CouponBatchWriteBack reqData = new P_CouponBatchWriteBack();
            P_Innner_Request innerReq = new P_Innner_Request();
            R_Innner_Resp innerResp = new R_Innner_Resp();
            try
            {
                innerReq = JsonHelper.FromJson<P_Innner_Request>(JsonHelper.ToJson(reqObj, true), true);
                reqData = JsonHelper.FromJson<P_CouponBatchWriteBack>(JsonHelper.ToJson(innerReq.Data, true), true);
            }
            catch (Exception err)
            {
                // Every handler uses this same message for a thrown parse error, so the message
                // alone does not tell which entry failed.
                msg = "入参转化异常！";
                return false;
            }

            if (reqData == null || innerReq == null)
            {
                msg = "入参转化失败！";
                return false;
            }
            else
            {

                bool isSuccess = true;
                object infoObj;
                isSuccess = PosBussiness.Proc_CouponBatchWriteBack(innerReq, reqData, out infoObj, out msg);
                if (isSuccess && infoObj != null)
                {
                    innerResp.ReturnCode = "0";
                    innerResp.ReturnMsg = "成功";
                    innerResp.Data = infoObj;
                }
                else
                {
                    innerResp.ReturnCode = "-1";
                    if (msg != null)
                    {
                        innerResp.ReturnMsg = msg;
                    }
                    else
                    {
                        innerResp.ReturnMsg = "错误";
                    }
                }
                resObj = infoObj;
                return isSuccess;
            }
        }

        /// <summary>
        /// Sale entry, reached from Func_Proc for SALE and also callable directly; via Func_Proc
        /// its input is already a P_Innner_Request, which the round trip rebuilds as a new object.
        /// </summary>
        public static bool Proc_GWKSale(object reqObj, out object resObj, out string msg)
        {
            resObj = null;
            msg = "";
            P_GWKSale reqData = new P_GWKSale();
            P_Innner_Request innerReq = new P_Innner_Request();
            R_Innner_Resp innerResp = new R_Innner_Resp();
            try
            {
                innerReq = JsonHelper.FromJson<P_Innner_Request>(JsonHelper.ToJson(reqObj, true), true);
                // Data is read as P_GWKSale without looking at TradeType, which only Func_Proc
                // checks.
                reqData = JsonHelper.FromJson<P_GWKSale>(JsonHelper.ToJson(innerReq.Data, true), true);
            }
            catch (Exception err)
            {
                // Under Func_Proc this text becomes the sale's ReturnMsg and its E2001 message.
                msg = "入参转化异常！";
                return false;
            }

            if (reqData == null || innerReq == null)
            {
                msg = "入参转化失败！";
                return false;
            }
            else
            {

                bool isSuccess = true;
                object infoObj;
                // On failure msg becomes Func_Proc's errCode, the text of both ReturnMsg and the
                // E2001 reply.
                isSuccess = PosBussiness.Proc_GWKSale(innerReq, reqData, out infoObj, out msg);
                if (isSuccess && infoObj != null)
                {
                    innerResp.ReturnCode = "0";
                    innerResp.ReturnMsg = "成功";
                    innerResp.Data = infoObj;
                }
                else
                {
                    innerResp.ReturnCode = "-1";
                    if (msg != null)
                    {
                        innerResp.ReturnMsg = msg;
                    }
                    else
                    {
                        innerResp.ReturnMsg = "错误";
                    }
                }
                resObj = infoObj;
                return isSuccess;
            }
        }
        /// <summary>
        /// Refund entry, reached from Func_Proc for REFUND; its payload converts to P_GWKRefund.
        /// </summary>
        public static bool Proc_GWKRefund(object reqObj, out object resObj, out string msg)
        {
            resObj = null;
            msg = "";
            P_GWKRefund reqData = new P_GWKRefund();
            P_Innner_Request innerReq = new P_Innner_Request();
            R_Innner_Resp innerResp = new R_Innner_Resp();
            try
            {
                innerReq = JsonHelper.FromJson<P_Innner_Request>(JsonHelper.ToJson(reqObj, true), true);
                reqData = JsonHelper.FromJson<P_GWKRefund>(JsonHelper.ToJson(innerReq.Data, true), true);
            }
            catch (Exception err)
            {
                msg = "入参转化异常！";
                // Under Func_Proc this text becomes the E2001 message and ReturnMsg.
                return false;
            }

            if (reqData == null || innerReq == null)
            {
                msg = "入参转化失败！";
                return false;
            }
            else
            {

                bool isSuccess = true;
                object infoObj;
                isSuccess = PosBussiness.Proc_GWKRefund(innerReq, reqData, out infoObj, out msg);
                if (isSuccess && infoObj != null)
                {
                    innerResp.ReturnCode = "0";
                    innerResp.ReturnMsg = "成功";
                    innerResp.Data = infoObj;
                }
                else
                {
                    innerResp.ReturnCode = "-1";
                    if (msg != null)
                    {
                        innerResp.ReturnMsg = msg;
                    }
                    else
                    {
                        innerResp.ReturnMsg = "错误";
                    }
                }
                // Under Func_Proc the returned object ends up in innerResp.Data even when the
                // refund failed.
                resObj = infoObj;
                return isSuccess;
            }
        }
        /// <summary>
        /// Query entry serving both SALEQUERY and REFUNDQUERY from Func_Proc, so either query reads
        /// its Data as P_GWKQuery.
        /// </summary>
        public static bool Proc_GWKQuery(object reqObj, out object resObj, out string msg)
        {
            resObj = null;
            msg = "";
            P_GWKQuery reqData = new P_GWKQuery();
            P_Innner_Request innerReq = new P_Innner_Request();
            R_Innner_Resp innerResp = new R_Innner_Resp();
            try
            {
                innerReq = JsonHelper.FromJson<P_Innner_Request>(JsonHelper.ToJson(reqObj, true), true);
                reqData = JsonHelper.FromJson<P_GWKQuery>(JsonHelper.ToJson(innerReq.Data, true), true);
            }
            catch (Exception err)
            {
                msg = "入参转化异常！";
                return false;
            }

            if (reqData == null || innerReq == null)
            {
                msg = "入参转化失败！";
                return false;
            }
            else
            {

                bool isSuccess = true;
                object infoObj;
                // On this path the envelope's TradeType reaches PosBussiness unchanged, and it is
                // the only thing that tells a sale query from a refund query.
                isSuccess = PosBussiness.Proc_GWKQuery(innerReq, reqData, out infoObj, out msg);
                if (isSuccess && infoObj != null)
                {
                    innerResp.ReturnCode = "0";
                    innerResp.ReturnMsg = "成功";
                    innerResp.Data = infoObj;
                }
                else
                {
                    innerResp.ReturnCode = "-1";
                    if (msg != null)
                    {
                        innerResp.ReturnMsg = msg;
                    }
                    else
                    {
                        innerResp.ReturnMsg = "错误";
                    }
                }
                resObj = infoObj;
                return isSuccess;
            }
        }

        /// <summary>
        /// Info entry with a P_GWKInfo payload; Func_Proc has no trade type for it, so it is
        /// reached only by calling it directly.
        /// </summary>
        public static bool Proc_GWKInfo(object reqObj, out object resObj, out string msg)
        {
            resObj = null;
            msg = "";
            P_GWKInfo reqData = new P_GWKInfo();
            P_Innner_Request innerReq = new P_Innner_Request();
            R_Innner_Resp innerResp = new R_Innner_Resp();
            try
            {
                innerReq = JsonHelper.FromJson<P_Innner_Request>(JsonHelper.ToJson(reqObj, true), true);
                reqData = JsonHelper.FromJson<P_GWKInfo>(JsonHelper.ToJson(innerReq.Data, true), true);
            }
            catch (Exception err)
            {
                msg = "入参转化异常！";
                return false;
            }

            if (reqData == null || innerReq == null)
            {
                msg = "入参转化失败！";
                return false;
            }
            else
            {

                bool isSuccess = true;
                object infoObj;
                // resObj is set from infoObj whether or not the call succeeded.
                isSuccess = PosBussiness.Proc_GWKInfo(innerReq, reqData, out infoObj, out msg);
                if (isSuccess && infoObj != null)
                {
                    innerResp.ReturnCode = "0";
                    innerResp.ReturnMsg = "成功";
                    innerResp.Data = infoObj;
                }
                else
                {
                    innerResp.ReturnCode = "-1";
                    if (msg != null)
                    {
                        innerResp.ReturnMsg = msg;
                    }
                    else
                    {
                        innerResp.ReturnMsg = "错误";
                    }
                }
                resObj = infoObj;
                return isSuccess;
            }
        }
        #endregion
    }
}
