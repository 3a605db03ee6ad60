/*
 * Gives each subclass one lazily created shared instance and routes Init and Dispose to
 * overridable hooks. Dispose leaves that instance cached, so instance keeps returning the same
 * object afterwards.
 */
namespace ZALMERIOEngine
{
    public class ManagerTemplate<T> where T : ManagerTemplate<T>, new()
    {
        private static T _instance;

        public static T instance
        {
            get { return _instance ?? (_instance = new T()); }
        }

        public void Init()
        {
            OnInit();
        }

        public void Dispose()
        {
            OnDispose();
        }

        protected virtual void OnInit()
        {
        }

        protected virtual void OnDispose()
        {
        }
    }
}

namespace ZALMERIOEngine.Interfaces
{
    /// <summary>
    /// ZALMERIOBaseEngine calls Update on each registered object once per frame.
    /// </summary>
    public interface ITickObject
    {
        void Update();
    }
}

namespace ZALMERIOEngine.Extensions
{
}

namespace ZALMERIOEngine.Managers.Helper
{
}
