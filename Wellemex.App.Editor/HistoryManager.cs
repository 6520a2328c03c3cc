/*
 * Keeps one ModelHistory per string ID in a shared static list and routes undo, redo and
 * change-block calls to the matching entry. Registering an ID that is already present removes the
 * old entry and adds a new one built from the model, so registration and Reset both start that
 * ID's history afresh. Each lookup takes the first entry whose ID equals the given one. Calls for
 * an unregistered ID do nothing or return false.
 */
namespace Wellemex.App.Editor
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public static class HistoryManager
    {
        private static readonly List<ModelHistory> _histories = new List<ModelHistory>();

        public static bool CanGoBack(string id)
        {
            if (!_histories.Any())
            {
                return false;
            }
            
            var history = _histories.FirstOrDefault(x => x.ID.Equals(id));

            // An unknown ID reports false.
            return history != null && history.CanGoBack;
        }


        public static bool CanGoForward(string id)
        {
            if (!_histories.Any())
            {
                return false;
            }

            var history = _histories.FirstOrDefault(x => x.ID.Equals(id));

            return history != null && history.CanGoForward;
        }

        public static bool IsRegistered(string id)
        {
            return _histories.Any(x => x.ID.Equals(id));
        }

        /// <summary>
        /// Keys the history by model.ID; a null model leaves the list unchanged.
        /// </summary>
        public static void RegisterModel(NativeModel model)
        {
            if (model is null)
            {
                return;
            }

            var history = _histories.FirstOrDefault(x => x.ID.Equals(model.ID));

            if (history != null)
            {
                _histories.Remove(history);
            }

            _histories.Add(new ModelHistory(model));
        }


        /// <summary>
        /// Same as above but under the caller's ID, so a model can be tracked under a key other
        /// than its own ID.
        /// </summary>
        public static void RegisterModel(NativeModel model, string id)
        {
            if (model == null)
            {
                return;
            }

            var history = _histories.FirstOrDefault(x => x.ID.Equals(id));

            if (history != null)
            {
                _histories.Remove(history);
            }

            _histories.Add(new ModelHistory(model, id));
        }

        public static bool RemoveHistory(string id)
        {
            var history = _histories.FirstOrDefault(x => x.ID.Equals(id));

            if (history != null)
            {
                // The history is disposed before removal, and the result tells whether the ID was
                // found.
                history.Dispose();
                _histories.Remove(history);

                return true;
            }

            return false;
        }

        public static void StartChangeBlock(string id)
        {
            // Block and change calls go straight to the history; with no entry for the ID they are
            // ignored.
            _histories.FirstOrDefault(x => x.ID.Equals(id))?.StartChangeBlock();
        }

        public static void AddChange(string id, IEnumerable<IndexedNode> nodes, ChangeAction change)
        {
            _histories.FirstOrDefault(x => x.ID.Equals(id))?.AddChange(nodes, change);
        }

        public static void EndChangeBlock(string id)
        {
            _histories.FirstOrDefault(x => x.ID.Equals(id))?.EndChangeBlock();
        }

        public static void UnDo(string id)
        {
            _histories.FirstOrDefault(x => x.ID.Equals(id))?.UnDo();
        }
        public static void ReDo(string id)
        {
            _histories.FirstOrDefault(x => x.ID.Equals(id))?.ReDo();
        }

        public static void Reset(NativeModel model)
        {
            RegisterModel(model);
        }

        public static void Reset(NativeModel model, string id)
        {
            RegisterModel(model, id);
        }
    }
}
