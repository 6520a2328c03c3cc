/*
 * Base type for every pipe message, with static helpers that write one BinaryFormatter-serialized
 * message to a pipe and read one back. Both catch any exception, log it when a logger is given,
 * and return false instead of throwing.
 */
using System;
using System.IO;
using System.IO.Pipes;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace Wellemex.App.Editor.InteropsCore
{
    [Serializable]
    public abstract class WellemexPipeMessage
    {
        public static bool SendMessage(PipeStream pipe, WellemexPipeMessage message, ILogger logger)
        {
            var result = true;
            try
            {
                using (var mem = new MemoryStream())
                {
                    new BinaryFormatter().Serialize(mem, message);
                    // Serializing into memory first sends the whole message in one Write, which in
                    // message transmission mode forms a single pipe message.
                    pipe.Write(mem.ToArray(), 0, (int)mem.Length);
                    // Blocks until the other end has read all written bytes.
                    pipe.WaitForPipeDrain();
                }
            }
            catch (Exception ex)
            {
                if (logger != null) logger.Log(LOG_LEVEL.ERROR, ex.Message + "\n\n" + ex.StackTrace);
                result = false;
            }

            return result;
        }

        public static bool ReceiveMessage(PipeStream pipe, out WellemexPipeMessage message, ILogger logger)
        {
            var result = true;
            message = null;
            try
            {
                IFormatter formatter = new BinaryFormatter();
                // A payload of another type fails the cast, is caught below, and leaves message
                // null with a false result.
                message = (WellemexPipeMessage)formatter.Deserialize(pipe);
            }
            catch (Exception ex)
            {
                if (logger != null) logger.Log(LOG_LEVEL.ERROR, ex.Message + "\n\n" + ex.StackTrace);
                result = false;
            }

            return result;
        }
    }


    [Serializable]
    public class WellemexPipeMessageWithStatus : WellemexPipeMessage
    {
        public STATUS Status { get; private set; }

        public WellemexPipeMessageWithStatus(STATUS status)
        {
            Status = status;
        }
    }
}
