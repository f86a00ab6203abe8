/*
 * Evaluates arithmetic by recursive descent over the shared text and pos fields.
 * EvaluateExpression strips spaces and resets pos. ParseSum then handles + and -, calling
 * ParseProduct for * and /, which calls ParseFactor for negation, parentheses and numbers. Each
 * level loops over its own operators, so multiplication binds tighter and same-level operators run
 * left to right, e.g. "10-3-2" gives 5.
 */
using System.Globalization;

namespace RalbeVex.Utils
{
    /// <summary>
    /// 四则运算表达式求值：数字、+ - * /、括号与负号，如"(100-@x)*0.5"代入变量后的"(100--540)*0.5"。
    /// </summary>
    public class ExpressionParser
    {
        string text;
        int pos;

        public Expression EvaluateExpression(string exp)
        {
            text = exp.Replace(" ", string.Empty);
            pos = 0;
            return new Expression(ParseSum());
        }

        double ParseSum()
        {
            double value = ParseProduct();
            while (pos < text.Length && (text[pos] == '+' || text[pos] == '-'))
            {
                char op = text[pos++];
                double right = ParseProduct();
                value = op == '+' ? value + right : value - right;
            }
            return value;
        }

        double ParseProduct()
        {
            double value = ParseFactor();
            while (pos < text.Length && (text[pos] == '*' || text[pos] == '/'))
            {
                char op = text[pos++];
                double right = ParseFactor();
                value = op == '*' ? value * right : value / right;
            }
            return value;
        }

        double ParseFactor()
        {
            if (text[pos] == '-')
            {
                pos++;
                // Recursing lets minus signs stack: "100--540" becomes 100 - (-540) = 640.
                return -ParseFactor();
            }
            if (text[pos] == '(')
            {
                pos++;
                double value = ParseSum();
                // Skips the character after the inner sum, which is the closing parenthesis in
                // well-formed input.
                pos++;
                return value;
            }
            int start = pos;
            while (pos < text.Length && (char.IsDigit(text[pos]) || text[pos] == '.'))
            {
                pos++;
            }
            // InvariantCulture keeps '.' as the decimal point whatever the device locale.
            return double.Parse(text.Substring(start, pos - start), CultureInfo.InvariantCulture);
        }
    }
}
