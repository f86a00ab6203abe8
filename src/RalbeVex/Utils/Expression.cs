/*
 * Holds the single number that ExpressionParser computes from a formula string.
 */
namespace RalbeVex.Utils
{
    //ExpressionParser求得的表达式
    public class Expression
    {
        public double Value;

        public Expression(double value)
        {
            Value = value;
        }
    }
}
