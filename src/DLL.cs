using System;
using System.Collections.Generic;
using System.Reflection;

namespace RENVEVIK
{
    public static class DLL
    {
        /// <summary>
        /// Returns true on the first non-interface type assignable to iface, abstract classes
        /// included.
        /// </summary>
        public static bool Implements(string address, Type iface)
        {
            // Load the assembly from the specified DLL.
            Assembly assembly = Assembly.LoadFrom(address);

            foreach (Type type in assembly.GetTypes())
            {
                // Skip interface types.
                if (type.IsInterface)
                    continue;

                // Check if the type implements the requested interface.
                if (iface.IsAssignableFrom(type))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Creates only the first matching type in the order GetTypes returns them.
        /// </summary>
        public static T GetInstance<T>(string address, object[] constructor_params = null)
        {
            // Load the assembly from the specified DLL.
            Assembly assembly = Assembly.LoadFrom(address);

            foreach (Type type in assembly.GetTypes())
            {
                // Skip interface and abstract types, which cannot be created.
                if (type.IsInterface || type.IsAbstract)
                    continue;

                // Check if the type implements the requested interface.
                if (typeof(T).IsAssignableFrom(type))
                {
                    // A null constructor_params selects the parameterless constructor.
                    return (T)Activator.CreateInstance(type, constructor_params);
                }
            }
            
            // Reached when no concrete type matches T.
            throw new NotImplementedException("The desired type or interface is not implemented by the provided DLL.");
        }

        /// <summary>
        /// Each matching type receives the same constructor arguments, so all must share a
        /// compatible constructor.
        /// </summary>
        public static List<T> GetAllInstances<T>(string address, List<object> constructor_params = null)
        {
            // List to store the created instances.
            List<T> instances = new List<T>();

            // Load the assembly from the specified DLL.
            Assembly assembly = Assembly.LoadFrom(address);

            foreach (Type type in assembly.GetTypes())
            {
                // Skip interface and abstract types, which cannot be created.
                if (type.IsInterface || type.IsAbstract)
                    continue;

                // Check if the type implements the requested interface.
                if (typeof(T).IsAssignableFrom(type))
                {
                    instances.Add((T)Activator.CreateInstance(type, constructor_params == null ? null : constructor_params.ToArray()));
                }
            }

            // An empty result throws instead of returning an empty list.
            if (instances.Count == 0)
                throw new NotImplementedException("The desired type or interface is not implemented by the provided DLL.");

            return instances;
        }
    }
}
