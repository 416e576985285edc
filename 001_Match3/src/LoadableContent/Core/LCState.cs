/*
 * Abstract store for one content type's saved data, with lookups by id and by active state over
 * the list a subclass supplies.
 */
using System.Collections.Generic;
using Weldavo.Core.Extensions;

namespace LoadableContent.Core
{
    public abstract class LCState<T> where T : LCData
    {
        public abstract List<T> GetList();

        public List<T> GetActiveList()
        {
            return GetList().Where(arg => arg.IsActive()).ToList();
        }

        public T FindActive(string id)
        {
            return GetList().FirstOrDefault(o => o.Id == id && o.IsActive());
        }

        public T Find(string id)
        {
            return GetList().FirstOrDefault(a => a.Id == id);
        }

        public void Add(T data)
        {
            // Adding an id that is already present does nothing, so ids stay unique.
            if (Find(data.Id) == null)
            {
                GetList().Add(data);
            }
        }
    }
}
