// Stand-in for the maker's redeem server, which AY_Redeem.FetchRedeem posts its `fetchredeem` form field to. It listens
// on 127.0.0.1:PORT and looks the posted `redeem_id` up in the codes file its starter gives it: a JSON object of
// code → redeem_data, e.g. {"GOLD100": {"complete_msg": "100 coins!", "actions": "[{\"action\":\"get_item\",
// \"item_name\":\"gold\",\"value\":100}]"}}. A known code answers {"result":1,"redeem_data":…} once and is marked used;
// a used or unknown code answers another result with an error_msg. No codes file ships: a run brings its own.
//   dotnet run --project stubs/RedeemServer -- PORT CODES_FILE
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Web;

public static class RedeemServer
{
    public static void Main(string[] args)
    {
        JsonObject codes = JsonNode.Parse(File.ReadAllText(args[1])).AsObject();
        HashSet<string> used = new HashSet<string>();
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + args[0] + "/");
        listener.Start();
        Console.WriteLine("redeem server on 127.0.0.1:" + args[0]);
        while (true)
        {
            HttpListenerContext context = listener.GetContext();
            string form = new StreamReader(context.Request.InputStream).ReadToEnd();
            string code = (string)JsonNode.Parse(HttpUtility.ParseQueryString(form)["fetchredeem"])["redeem_id"];
            JsonObject answer;
            if (used.Contains(code))
            {
                answer = new JsonObject { ["result"] = 2, ["error_msg"] = "This code has already been redeemed." };
            }
            else if (!codes.ContainsKey(code))
            {
                answer = new JsonObject { ["result"] = 3, ["error_msg"] = "This code is not valid." };
            }
            else
            {
                used.Add(code);
                answer = new JsonObject { ["result"] = 1, ["redeem_data"] = codes[code].DeepClone() };
            }
            Console.WriteLine(code + " → " + answer["result"]);
            byte[] body = Encoding.UTF8.GetBytes(answer.ToJsonString());
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }
    }
}
