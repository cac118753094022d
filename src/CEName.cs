/*
 * Holds a pair of strings, one in field cn and one in en.
 */
namespace DalroLor
{
    public class CEName
    {
        public string cn;
        public string en;

        public CEName() { }
        public CEName(string cn, string en)
        {
            this.cn=cn;
            this.en = en;
        }
    }
}
