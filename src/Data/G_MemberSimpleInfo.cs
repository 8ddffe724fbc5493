/*
 * Member lookup shapes: a type and value pair goes out, and the reply gives card, id, name, phone,
 * balance and credit as strings, status as int, level and mall info untyped.
 */
namespace PrideVex.Data
{
    public class P_MemberSimpleInfo
    {
        public string type { get; set; }
        public string value { get; set; }
    }

    public class R_MemberSimpleInfo { 
        public string cardNo { get; set; }
        public string id { get; set; }
        public string name { get; set; }
        public string phone { get; set; }
        public string trgewalletBalances { get; set; }
        public string credit { get; set; }
        public int crmVipcardStatus { get; set; }
        public object level { get; set; }
        public object mallInfo { get; set; }
    }
}
