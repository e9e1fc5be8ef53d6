
namespace EvneTro.Services
{
    /// <summary>
    /// Local file system storage abstraction
    /// </summary>
    public interface ILocalStorage
    {
        /// <summary>
        /// Keys are strings; values are read back with the same T they were written as.
        /// </summary>
        bool ContainsKey(string key);

        void Remove(string key);

        /// <summary>
        /// Removes every key, not only those of the current user.
        /// </summary>
        void Clear();

		void Set<T>(string key, T value);

        /// <summary>
        /// defaultValue is the fallback the caller expects when nothing usable is stored.
        /// </summary>
        T Get<T>(string key, T defaultValue);
	}
}
