/*
 * Tests of the editor's Interops statics and the ModelService save path. The first test loads a
 * model, saves it to two targets, and checks three records: the static SaveHistory, the
 * SavedChanges flag, and the save log chosen by command-line options 11 and 12. The second test
 * runs a small websocket server on a loopback TcpListener. It checks the JSON that
 * TransferEntities sends for each polyline, and that a transfer fails once the listener is gone.
 * ReceiveTextMessages and Read carry out the server side of the opening handshake and the frame
 * decoding.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Wellemex.App.Editor;
using Wellemex.App.Editor.Args;
using Wellemex.App.Editor.Cad;
using Wellemex.App.Editor.Models.Cad;
using Wellemex.App.Editor.Services;
using Xunit;

namespace Wellemex.Tests.Editor
{
    [Collection("Editor")]
    public class InteropsTests
    {
        [Fact]
        public void SavesAreRecordedForTheHostAndInTheSaveLog()
        {
            // A fresh folder named by a GUID keeps this run's files apart from other runs.
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
            var source = Path.Combine(folder, "a.num");
            File.WriteAllLines(source, new[] { "1", "2" });
            var log = Path.Combine(folder, "saves.log");
            var models = new ModelService();
            // As EditorApplication.OnStartup hands options 11 and 12 on.
            var options = EditorArgs.Args;
            ArgParser.Parse(new[] { "--save_log", log }, options);
            // Option 11 carries the log path in its Value; option 12 is a flag read through
            // Defined.
            Assert.True(models.SetSaveLogFile(options[11].Value, options[12].Defined));

            var model = models.Load<NumberModel>(source);
            model.ModifyNode(new NumberModel.Number { Value = 5 }, 0);
            var first = Path.Combine(folder, "b.num");
            var second = Path.Combine(folder, "c.num");
            Assert.True(models.Save(model, first));
            Assert.True(models.Save(model, second));

            // SaveHistory is static and shared with other tests, so only its last two entries
            // belong to this test.
            var saves = Interops.SaveHistory.Reverse().Take(2).Reverse().ToArray();
            Assert.Equal(source, saves[0].SrcFile);
            Assert.Equal(first, saves[0].TargetFile);
            // The second save's source is the first save's target: each save moves the model onto
            // the file it wrote.
            Assert.Equal(first, saves[1].SrcFile);
            Assert.Equal(second, saves[1].TargetFile);
            Assert.True(Interops.SavedChanges);
            // A successful save clears NeedSave.
            Assert.False(model.NeedSave());
            Assert.Equal(new[] { "5", "2" }, File.ReadAllLines(second));
            // Without the flag, each save appends its target path as one line of the log.
            Assert.Equal(new[] { first, second }, File.ReadAllLines(log));

            options = EditorArgs.Args;
            // With the save_log_last flag set, the log is rewritten to hold only the latest save.
            ArgParser.Parse(new[] { "--save_log", log, "-save_log_last" }, options);
            models.SetSaveLogFile(options[11].Value, options[12].Defined);
            models.Save(model, first);
            Assert.Equal(new[] { first }, File.ReadAllLines(log));
        }

        [Fact]
        public void TransferSendsEachPolylineAndFailsWithoutListener()
        {
            // Port 0 lets the system pick a free port, which is then read back from the endpoint.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            // The server starts accepting before the connection is made, and stops after two
            // messages.
            var received = Task.Run(() => ReceiveTextMessages(listener, 2));

            var open = new CadPolyline();
            open.Vertices.Add(new TransferableVertex(0, 0));
            open.Vertices.Add(new TransferableVertex(1.5, -2));
            var closed = new CadPolyline { Closed = true };
            closed.Vertices.AddRange(new[] { new TransferableVertex(0, 0), new TransferableVertex(1, 0), new TransferableVertex(0, 1) });

            Interops.ConnectWebSocket(port);
            Assert.True(Interops.HasWebSocketAvailable);
            // Each entity is sent as a separate message, in order, and each carries the station
            // 12.5.
            Assert.True(Interops.TransferEntities(null, 12.5, new ICadTransferable[] { open, closed }));

            Assert.True(received.Wait(TimeSpan.FromSeconds(10)));
            var messages = received.Result;
            Assert.Contains("\"closed\":false", messages[0]);
            Assert.Contains("\"station\":12.5", messages[0]);
            // Vertices are serialised as an array of x/y objects, with whole numbers written
            // without decimals.
            Assert.Contains("\"vertices\":[{\"x\":0,\"y\":0},{\"x\":1.5,\"y\":-2}]", messages[0]);
            Assert.Contains("\"closed\":true", messages[1]);
            // Once the listener is stopped, the next connect fails, availability reports false,
            // and a transfer returns false instead of sending.
            listener.Stop();

            Interops.ConnectWebSocket(port);
            Assert.False(Interops.HasWebSocketAvailable);
            Assert.False(Interops.TransferEntities(null, null, new ICadTransferable[] { open }));
        }

        /// <summary>A websocket server in brief: the opening handshake, then unmasked text frames.</summary>
        private static List<string> ReceiveTextMessages(TcpListener listener, int count)
        {
            using (var client = listener.AcceptTcpClient())
            {
                var stream = client.GetStream();
                var request = new StringBuilder();
                // The HTTP upgrade request is read one byte at a time until the blank line that
                // ends its headers.
                while (!request.ToString().EndsWith("\r\n\r\n"))
                    request.Append((char)stream.ReadByte());
                // Substring(18) skips the 18 characters of "Sec-WebSocket-Key:", and Trim removes
                // the space and the trailing carriage return.
                var key = request.ToString().Split('\n').First(l => l.StartsWith("Sec-WebSocket-Key:")).Substring(18).Trim();
                // The accept value is the base64 of the SHA-1 of the key joined with the fixed
                // GUID from the websocket standard; the client rejects the upgrade if this value
                // does not match.
                var accept = Convert.ToBase64String(SHA1.Create().ComputeHash(Encoding.ASCII.GetBytes(key + "258EAFA5-E914-47DA-95CA-C5AB0DC85B11")));
                var response = Encoding.ASCII.GetBytes($"HTTP/1.1 101 Switching Protocols\r\nUpgrade: websocket\r\nConnection: Upgrade\r\nSec-WebSocket-Accept: {accept}\r\n\r\n");
                stream.Write(response, 0, response.Length);

                var messages = new List<string>();
                while (messages.Count < count)
                {
                    var header = Read(stream, 2);
                    // The low seven bits of the second byte give the length; 126 means a 16-bit
                    // big-endian length follows, and 127 means a 64-bit one.
                    long length = header[1] & 0x7F;
                    if (length == 126) length = Read(stream, 2).Aggregate(0L, (l, b) => l << 8 | b);
                    else if (length == 127) length = Read(stream, 8).Aggregate(0L, (l, b) => l << 8 | b);
                    // Four mask bytes are always read after the length, and payload byte i is
                    // XORed with mask[i % 4]; each frame is taken as one whole UTF-8 text message.
                    var mask = Read(stream, 4);
                    var payload = Read(stream, (int)length).Select((b, i) => (byte)(b ^ mask[i % 4])).ToArray();
                    messages.Add(Encoding.UTF8.GetString(payload));
                }
                return messages;
            }
        }

        private static byte[] Read(Stream stream, int count)
        {
            var buffer = new byte[count];
            // Stream.Read may return fewer bytes than asked, so reading continues until the count
            // is filled.
            for (var read = 0; read < count; )
                read += stream.Read(buffer, read, count - read);
            return buffer;
        }
    }
}
