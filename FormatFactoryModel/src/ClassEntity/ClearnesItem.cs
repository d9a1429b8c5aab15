/*
 * A definition-quality option whose Id and Title raise change notifications when set. Equality and
 * hashing both use Id and Title.
 */
using System.ComponentModel;
using FormatFactoryModel.ClassEntity;

namespace FormatFactoryModel.ClassEntity
{
    /// <summary>
    /// 视频清晰度
    /// </summary>
    public  class ClearnesItem:INotifyPropertyChanged
    {

        public event PropertyChangedEventHandler PropertyChanged;

        public  void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        string _id;
        /// <summary>
        /// 序号ID
        /// </summary>
        public string Id {get => _id; set { _id = value;  RaisePropertyChanged("Id"); } }

        /// <summary>
        /// 清晰度
        /// </summary>
        string _Title { get; set; }
        public string Title { get => _Title; set { _Title = value;  RaisePropertyChanged("Title"); } }

      

        public override bool Equals(object obj)
        {
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }
            var obj_temp = (ClearnesItem)obj;
            // Both fields must match under ordinary string equality, so two items whose Ids are
            // both null and whose Titles match compare equal.
            return (this.Id == obj_temp.Id&&this.Title== obj_temp.Title);
        }

        public override int GetHashCode()
        {
            // Id and Title must both be non-null to hash. The hash follows their current values,
            // so an item edited while held in a HashSet or used as a Dictionary key is no longer
            // found under its old hash.
            return this.Id.GetHashCode() ^ this.Title.GetHashCode();
        }
    }
}
