// Stand-in for BigInt.BigInteger (a big integer class of the Compact Framework era),
// handing on to System.Numerics.BigInteger.
namespace BigInt
{
    public class BigInteger
    {
        private System.Numerics.BigInteger value;

        public BigInteger(string digits, int radix)
        {
            foreach (char c in digits)
            {
                value = value * radix + System.Convert.ToInt32(c.ToString(), 16);
            }
        }

        public override string ToString()
        {
            return value.ToString();
        }
    }
}
