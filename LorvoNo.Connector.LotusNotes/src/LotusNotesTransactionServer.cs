/*
 * Runs an HTTP listener that takes POST bodies carrying a "Data" form field and decodes them into
 * a SonoTransaction. It uses the dispatcher's UseEncryption, key and IV settings, so both sides
 * handle the field the same way. The parsed transaction, or null if parsing failed, goes to the
 * TransactionRequest handlers, whose out values decide the reply. A returned transaction is sent
 * as XML with status 200. Text alone becomes a failure transaction, and no output at all gives a
 * 500 response.
 */
using System;
using System.IO;
using System.Text;
using System.Web;
using Alnerix.Common.Utils;
using CalbeNia.Http;
using Lorvono.LotesNotes.Synchronizer.Data.Entities;
using Lorvono.LotesNotes.Synchronizer.Data.TransactionBuilder;


namespace LorvoNo.Connector.Lotus.Notes
{
    public class LotusNotesTransactionServer
    {
        /// <summary>
        /// Handlers receive the parsed transaction, which may be null, and set result, resultText,
        /// or both.
        /// </summary>
        public delegate void TransactionRequestDelegate(LotusNotesTransactionServer server, SonoTransaction transaction, out SonoTransaction result, out string resultText);

        /// <summary>
        /// With several subscribers, each handler writes to the same out variables, so the values
        /// from the last handler invoked stand.
        /// </summary>
        public event TransactionRequestDelegate TransactionRequest
        {
            add { requestDelegate += value; }
            remove { requestDelegate -= value; }
        }

        protected HttpServer httpServer;
        protected TransactionRequestDelegate requestDelegate;


        /// <summary>
        /// Only wires up the request handler; nothing is served until Start is called.
        /// </summary>
        public LotusNotesTransactionServer(int port)
        {
            httpServer = new HttpServer(port);
            httpServer.Request += HttpServer_Request;
        }

        public void Start()
        {
            httpServer.Start();
        }

        private void HttpServer_Request(HttpServer server, Request request)
        {
            Response response = null;
            var length = "0";
            // Here the Content-Length header is only used for logging and defaults to "0".
            if (request.Headers.ContainsKey("Content-Length"))
                length = request.Headers["Content-Length"];

            Logger.Log(Logger.Level.Debug, "HttpServer", "Receiving request: " + request.Method + " url: " + request.RequestURI + " content-length: " + length);

            // Non-POST requests get status 200 with a plain-text notice, not an error status.
            if (request.Method != RequestMethod.Post)
            {
                response = new Response(200);
                response.ResponseHeaders["Content-Type"] = "text/plain";
                response.SetResponseStream(request.Method + " method is not supported.");
            }
            else
            {
                // parse request
                var transaction = ParseTransaction(request);
                SonoTransaction outgoingTransaction = null;
                
                string resultText = null;
                // Without any subscriber both outputs stay null, which leads to the 500 response.
                if (requestDelegate != null)
                    requestDelegate(this, transaction, out outgoingTransaction, out resultText);

                // Runs only when a handler gave text but no transaction. Because
                // outgoingTransaction is null here, a new SonoTransaction is always used as the
                // base for the Failure return.
                if (outgoingTransaction == null && resultText != null)
                    outgoingTransaction = ControlTransactionBuilder.ReturnTransaction(outgoingTransaction ?? new SonoTransaction(), Lorvono.LotesNotes.Synchronizer.Data.Entities.Enums.StatusType.Failure, resultText);

                if (outgoingTransaction != null)
                {
                    response = new Response(200);
                    response.ResponseHeaders["Content-Type"] = "text/xml";

                    response.SetResponseStream(XmlSerializerHelper.SerializeObject(outgoingTransaction));
                }
                else
                {
                    // The error body is form-encoded, e.g. "Error=Unknown%20error%20occurred".
                    response = new Response(500);

                    response.ResponseHeaders["Content-Type"] = "application/x-www-form-urlencoded";
                    response.SetResponseStream("Error=" + Uri.EscapeDataString("Unknown error occurred"));
                }


            }
            if (response != null)
            {
                try
                {
                    // Send failures are logged and not rethrown, so the listener keeps serving.
                    response.Send(request);
                }
                catch (Exception ex)
                {
                    Logger.Log(Logger.Level.Error, "LotusNotesServer", "Unable to send response back to transaction client: " + ex.Message);
                    Logger.Log(Logger.Level.Debug, "LotusNotesServer", "Stacktrace: " + ex);
                }
            }

            


        }
        protected MemoryStream GetTextStream(string text)
        {
            return new MemoryStream(Encoding.UTF8.GetBytes(text));
        }



        /// <summary>
        /// Reads exactly Content-Length bytes as UTF-8, where a null header value counts as 0. It
        /// splits the text on '&amp;' and decodes the first parameter named "data", compared
        /// case-insensitively. It returns null when no such parameter exists or on any exception.
        /// </summary>
        protected SonoTransaction ParseTransaction(Request request)
        {
            try
            {
                var requestStream = new MemoryStream();
                CopyStream(request.Stream, requestStream, int.Parse(request.Headers["Content-Length"] ?? "0"));

                var str = Encoding.UTF8.GetString(requestStream.ToArray());

                foreach (var parameter in str.Split('&'))
                {
                    Logger.Log(Logger.Level.Debug, "LotusNotesServer", "Data: " + str);
                    // Splits only on the first '=', so Base64 padding stays in the value. For
                    // example, "Data=abc==" gives "Data" and "abc==".
                    var parts = parameter.Split("=".ToCharArray(), 2);
                    if (parts != null && parts.Length == 2)
                    {
                        if (String.Compare(parts[0], "data", true) == 0)
                        {
                            
                            var strTransaction = parts[1];
                            // The encrypted value is Base64-decoded and decrypted directly, with
                            // no URL unescaping.
                            if (LotusNotesTransactionDispatcher.UseEncryption)
                            {
                                var le = new LotusNotesEncryption(LotusNotesTransactionDispatcher.EncryptionKey, LotusNotesTransactionDispatcher.EncryptionIV);
                                byte[] bytes = null;
                                try
                                {
                                    bytes = Convert.FromBase64String(strTransaction);
                                }
                                catch (Exception ex)
                                {
                                    Logger.Log(Logger.Level.Debug, "LotusNotesServer", "Cannot decode base 64 string: " + ex.Message);
                                }
                                Logger.Log(Logger.Level.Debug, "LotusNoteServer", "Base64 decoded data: " + Encoding.UTF8.GetString(bytes));
                                strTransaction = le.Decrypt(bytes);
                            }
                            else strTransaction = Uri.UnescapeDataString(parts[1].Replace("+", " "));
                            Logger.Log(Logger.Level.Debug, "LotusNotesServer", "Transaction data: " + strTransaction);
                            return XmlSerializerHelper.DeserializeObject<SonoTransaction>(
                                strTransaction);
                        }
                    }
                }    
                
                
                
                return null;
            }
            catch (Exception ex)
            {
                Logger.Log(Logger.Level.Error, "LotusNotesServer", "Unable to parse incoming transaction: " + request.RequestURI + " error: " + ex.Message);
                Logger.Log(Logger.Level.Debug, "LotusNotesServer", "Stacktrace: " + ex);
                return null;
            }
        }

        /// <summary>
        /// Copies exactly length bytes in chunks of up to 4096. For example, 10000 bytes are read
        /// as 4096, 4096 and 1808. A length of zero or less copies nothing, and an input that ends
        /// early throws IOException.
        /// </summary>
        protected  void CopyStream(Stream input, Stream output, long length)
        {
            var buffer = new byte[4096];

            while (length > 0)
            {
                var toRead = Math.Min(buffer.Length, length);
                var bytesRead = input.Read(buffer, 0, (int)toRead);
                if (bytesRead > 0)
                {
                    output.Write(buffer, 0, bytesRead);
                    length -= bytesRead;
                }
                else
                    throw new IOException("Premature End Of Stream");
            }
        }
        
    }
}
