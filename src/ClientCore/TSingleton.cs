/*
 * Each closed type TSingleton<T> keeps its own static instance, so SystemTime, TableDB and each
 * record class get one object apiece. The constructor is found by reflection, which lets those
 * classes keep theirs private.
 */
using System;
using System.Reflection;

namespace ClientCore
{
    /// <summary>
    /// A plain singleton, created on first use through T's parameterless constructor, public or not.
    /// </summary>
    public class TSingleton<T> where T : class
    {
        private static T s_singleton;
        private static bool s_creating;

        public static T Singleton
        {
            get
            {
                if (s_singleton == null)
                {
                    // The flag is set only while T's constructor runs, so getting here means that
                    // constructor read Singleton again.
                    if (s_creating)
                    {
                        throw new InvalidOperationException(typeof(T).Name + "'s constructor uses its own singleton");
                    }
                    ConstructorInfo ctor = typeof(T).GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                    if (ctor == null)
                    {
                        throw new InvalidOperationException(typeof(T).Name + " has no parameterless constructor");
                    }
                    s_creating = true;
                    try
                    {
                        s_singleton = (T)ctor.Invoke(null);
                    }
                    catch (TargetInvocationException ex)
                    {
                        // Rethrows the constructor's own exception with its stack trace.
                        // s_singleton stays null, so the next read tries again.
                        System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException ?? ex).Throw();
                    }
                    finally
                    {
                        s_creating = false;
                    }
                }
                return s_singleton;
            }
        }
    }
}
