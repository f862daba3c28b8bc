/*
 * Holds one resource entry: a name, a value and an optional comment. The name and the comment can
 * be changed later, and each change raises PropertyChanged with that property's name. The value is
 * fixed when the entry is built, and a null name or value is rejected.
 */
using System;
using System.ComponentModel;
using SydeLor.Annotations;

namespace SydeLor.RGreatEx.i18n
{
    public class ResourceEntry : INotifyPropertyChanged
    {
        private string name;

        /// <summary>
        /// Readonly and has no setter, so the value cannot change after construction and never
        /// raises a change notification.
        /// </summary>
        private readonly string value;

        private string comment;

        public ResourceEntry([NotNull] string name, [NotNull] string value,
            [CanBeNull] string comment)
        {
            if (name == null)
                throw new ArgumentNullException("name");
            if (value == null)
                throw new ArgumentNullException("value");

            this.name = name;
            this.value = value;
            this.comment = comment;
        }

        [NotNull]
        public string Name
        {
            get { return this.name; }
            // A null name throws before the field is touched, so the entry keeps its old name and
            // no event fires.
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value");

                this.name = value;
                this.OnPropertyChanged("Name");
            }
        }

        [NotNull]
        public string Value
        {
            get { return this.value; }
        }

        [CanBeNull]
        public string Comment
        {
            get { return this.comment; }
            set
            {
                // Null is accepted here, so a comment can be cleared; the event is raised on every
                // assignment, even when the value is the same.
                this.comment = value;
                this.OnPropertyChanged("Comment");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([NotNull] string propertyName)
        {
            if (propertyName == null)
                throw new ArgumentNullException("propertyName");
            // When nothing is subscribed, the change is simply not announced.
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
