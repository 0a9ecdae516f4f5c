using System;
using FenraLin.Database.Models.Enums;
using Realms;

namespace FenraLin.Database.Models
{
    /// <summary>
    /// A file attached to a salary entry, keyed by the server's file id once uploaded.
    /// </summary>
    public class FileAttachment : RealmObject
    {
        [PrimaryKey]
        public int Id { get; set; }

        public string FileName { get; set; }

        public byte[] FileData { get; set; }

        public DateTimeOffset LastUpdated { get; set; }

        [MapTo("SyncAction")]
        public int _SyncAction { get; set; }

        public SyncAction SyncAction
        {
            get => Enum.IsDefined(typeof(SyncAction), _SyncAction) ? (SyncAction)_SyncAction : SyncAction.None;
            set => _SyncAction = (int)value;
        }
    }
}
