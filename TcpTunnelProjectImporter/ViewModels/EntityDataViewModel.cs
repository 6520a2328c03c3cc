/*
 * Wraps one EntityData as a row in the importer's entity list. It copies the entity's name, type
 * text and unsupported flag into bindable properties and keeps the original entity for the import
 * step.
 */
using System;
using System.Runtime.CompilerServices;

using TcpTunnelManager.Core;
using TcpTunnelManager.Core.Formats;

namespace TcpTunnelProjectImporter.ViewModels
{
    public class EntityDataViewModel : ViewModelBase
    {
        private bool _IsActive = true;
        public bool IsActive
        {
            get { return _IsActive; }
            set { Set(value, ref _IsActive); }
        }

        private string _Type = "";
        public string Type
        {
            get { return _Type; }
            set { Set(value, ref _Type); }
        }

        private string _Name;
        public string Name
        {
            get { return _Name; }
            set { Set(value, ref _Name); }
        }

        /// <summary>
        /// Can only be set in the constructor; the import step skips unsupported rows even if
        /// IsActive is later turned on.
        /// </summary>
        public bool Unsupported { get; private set; }

        protected EntityData _Entity;
        public EntityData Entity {
            get { return _Entity; }
        }

        public EntityDataViewModel(EntityData entity)
        {
            Name = entity.Name;
            Type = EntityData.TypeToString(entity.Type);
            Unsupported = entity.Unsupported;
            // Unsupported entities start unchecked and supported ones start checked.
            IsActive = !Unsupported;
            _Entity = entity;
        }

    }

}
