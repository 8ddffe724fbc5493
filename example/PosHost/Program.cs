// The till layer's part: reads a request envelope (P_Innner_Request's JSON, Data holding the operation's fields),
// calls PosProc.Proc_<Operation> (or PosProc.General) with it as a JObject, and prints the returned flag, the message
// and the result object as JSON.
// Run: dotnet run --project example/PosHost -- <Operation> <request.json>
using System;
using System.IO;
using System.Reflection;
using CommonService.PubData;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PrideVex.Proc;

namespace PosHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            MethodInfo proc = args.Length == 2 ? typeof(PosProc).GetMethod("Proc_" + args[0]) : null;
            if (proc == null && (args.Length != 2 || args[0] != "General"))
            {
                Console.Error.WriteLine("usage: PosHost <Operation> <request.json>   Operation: General, or X for PosProc.Proc_X");
                return 2;
            }
            JObject request = JObject.Parse(File.ReadAllText(args[1]));
            bool flag;
            object result;
            string msg;
            if (proc == null)
            {
                MsgInfo msgInfo;
                flag = PosProc.General(request, out result, out msgInfo);
                msg = msgInfo == null ? null : msgInfo.Code + " " + msgInfo.Message;
            }
            else
            {
                object[] call = { request, null, null };
                flag = (bool)proc.Invoke(null, call);
                result = call[1];
                msg = (string)call[2];
            }
            Console.WriteLine("flag: " + flag);
            Console.WriteLine("msg: " + msg);
            Console.WriteLine(JsonConvert.SerializeObject(result, Formatting.Indented));
            return flag ? 0 : 1;
        }
    }
}
