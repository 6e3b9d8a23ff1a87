/*
 * Settings row stored in SQLite with an auto-increment key; the nullable layout, volume and mute
 * columns may hold null.
 */
using SQLite;

#nullable disable
namespace QuataTix.Models
{
    public class AppSettingsModel
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public int LayoutId { get; set; }
        public int? DefaultLayoutId { get; set; }
        public double? soundVolume { get; set; }
        public bool? soundMute { get; set; }

    }
}
