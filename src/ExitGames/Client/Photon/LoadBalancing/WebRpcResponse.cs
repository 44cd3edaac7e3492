/*
 * Turns the reply to a server web call into plain properties. Each value is read from the
 * response's parameter table by numeric key, and a property stays null when its key is missing or
 * holds another type.
 */
using System.Collections.Generic;

namespace ExitGames.Client.Photon.LoadBalancing
{
    public class WebRpcResponse
    {
        public WebRpcResponse(OperationResponse response)
        {
            object result;
            response.Parameters.TryGetValue(209, out result);
            this.Name = (result as string);
            // A missing key resets result to null, so the previous value never carries over into
            // this one.
            response.Parameters.TryGetValue(207, out result);
            if (result != null)
            {
                // The boxed value must first be unboxed as the byte it holds before it can be
                // widened to int.
                this.ReturnCode = (int)((byte)result);
            }
            else
            {
                this.ReturnCode = -1;
            }
            response.Parameters.TryGetValue(208, out result);
            this.Parameters = (result as Dictionary<string, object>);
            response.Parameters.TryGetValue(206, out result);
            this.DebugMessage = (result as string);
        }
        public string Name { get; private set; }
        public int ReturnCode { get; private set; }
        public string DebugMessage { get; private set; }
        public Dictionary<string, object> Parameters { get; private set; }
        public string ToStringFull()
        {
            // The placeholders are out of argument order, so the output reads Name=ReturnCode:
            // Parameters "DebugMessage".
            return string.Format("{0}={2}: {1} \"{3}\"", new object[]
            {
                this.Name,
                SupportClass.DictionaryToString(this.Parameters),
                this.ReturnCode,
                this.DebugMessage
            });
        }
    }
}
