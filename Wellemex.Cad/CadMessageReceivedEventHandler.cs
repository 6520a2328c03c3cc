/*
 * Callback signature that receives a message string from the command line.
 */
using System;

namespace Wellemex.Cad
{
    public delegate void CadMessageReceivedEventHandler(String msg);
}
