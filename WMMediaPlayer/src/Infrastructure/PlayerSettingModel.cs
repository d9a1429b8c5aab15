/*
 * A named string setting stored through LiteDBHelper. GetSetting looks one up by name, and Save
 * writes this instance back.
 */
using GalaSoft.MvvmLight;
using WMMediaPlayer.Util;

namespace WMMediaPlayer.Infrastructure
{
    public class PlayerSettingModel:DBModel
    {
        public int Id { get; set; }

        public string Name { get; set; }
        public string Value { get; set; }

        public void Save() {
            LiteDBHelper.SavePlayerSetting(this);
        }


        public static PlayerSettingModel GetSetting(string name)
        {
            return LiteDBHelper.GetPlayerSetting(name); ;
        }

    }
}
