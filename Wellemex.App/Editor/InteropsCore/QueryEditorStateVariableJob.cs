/*
 * Reads one named state variable from the running editor and keeps its value in VariableValue,
 * where the caller reads it once RunJob returns.
 */
using Wellemex.App.Editor.InteropsCore.Domain.Jobs;
using System.Diagnostics;
using System.Threading.Tasks;
using Wellemex.App.Editors.Interops.Server;

namespace Wellemex.App.Editor.InteropsCore
{
    public class QueryEditorStateVariableJob : IServerJob
    {
        private readonly Process _editorProcess;
        private readonly string _variableName;

        /// <summary>
        /// Stays null unless a QueryEditorStateVariableResponse arrives. A null value from the
        /// editor also leaves it null, yet still returns true.
        /// </summary>
        public object VariableValue { get; private set; }

        public QueryEditorStateVariableJob(Process editorProcess, string variableName)
        {
            _editorProcess = editorProcess;
            _variableName = variableName;
            VariableValue = null;
        }

        public async Task<bool> Execute(IServer server)
        {
            WellemexPipeMessage message;
            // A blank name or an exited editor process skips the request entirely and returns
            // false without logging.
            if (!string.IsNullOrWhiteSpace(_variableName) && !_editorProcess.HasExited)
            {
                ServerLog.LogTrace($"Consultando variable de estado: {_variableName}...");
                message = await server.Request(new QueryEditorStateVariableMessage(_variableName));
                // Request yields null when sending or receiving fails, which ends up in the error
                // branch.
                if (message is QueryEditorStateVariableResponse response)
                {
                    VariableValue = response.Value;
                    ServerLog.LogTrace($"Valor obtenido: {VariableValue}");
                    return true;
                }
                else
                {
                    ServerLog.LogError($"No se pudo obtener el valor de la variable de estado: {_variableName}");
                }
            }
            return false;
        }
    }
}
