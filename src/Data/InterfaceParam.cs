/*
 * Carries one record of an integer id and twelve string values as a plain mutable object. Nothing
 * here reads, checks or combines the values; callers fill it and read it back.
 */
namespace PrideVex.Data
{
    public class InterfaceParam
    {
        /// <summary>
        /// Every property below is a plain pass-through to one of these fields with no validation.
        /// Unset strings therefore read as null and Id reads as 0 until it is assigned.
        /// </summary>
        private string sktno;
        private string fdbh;
        private int id;
        private string name;
        private string url;
        private string appkey;
        private string appsecret;
        private string val1;
        private string val2;
        private string val3;
        private string val4;
        private string val5;
        private string val6;

        public int Id
        {
            get { return id; }
            set { id = value; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public string Url
        {
            get { return url; }
            set { url = value; }
        }

        public string Appkey
        {
            get { return appkey; }
            set { appkey = value; }
        }

        public string Appsecret
        {
            get { return appsecret; }
            set { appsecret = value; }
        }

        /// <summary>
        /// FDBH and SKTNO are upper case while their backing fields are lower case, so callers see
        /// the upper-case names.
        /// </summary>
        public string FDBH
        {
            get { return fdbh; }
            set { fdbh = value; }
        }
        public string SKTNO
        {
            get { return sktno; }
            set { sktno = value; }
        }

        /// <summary>
        /// Val1 through Val6 are generic text slots with no fixed meaning here, so callers must
        /// agree on what each one holds.
        /// </summary>
        public string Val1
        {
            get { return val1; }
            set { val1 = value; }
        }

        public string Val2
        {
            get { return val2; }
            set { val2 = value; }
        }

        public string Val3
        {
            get { return val3; }
            set { val3 = value; }
        }

        public string Val4
        {
            get { return val4; }
            set { val4 = value; }
        }

        public string Val5
        {
            get { return val5; }
            set { val5 = value; }
        }

        public string Val6
        {
            get { return val6; }
            set { val6 = value; }
        }
    }


}
