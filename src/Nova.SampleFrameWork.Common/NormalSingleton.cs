/*
 * Gives each T one shared instance, built by Lazy<T> on the first read of Instance; Lazy's default
 * mode makes that first creation thread-safe.
 */
using System;

namespace Nova.SampleFrameWork.Common
{
    /// <summary>
    /// 单例：首次使用时创建，线程安全
    /// </summary>
    public class NormalSingleton<T> where T : class, new()
    {
        private static readonly Lazy<T> instance = new Lazy<T>(() => new T());

        public static T Instance
        {
            get { return instance.Value; }
        }
    }
}
