// Stand-in for the DryIoc container that Prism.DryIoc.Forms brings (not served here): keeps the pages
// registered for navigation by name and builds objects, filling constructor parameters from the
// given arguments by type.
using System;
using System.Collections.Generic;
using System.Linq;
using Prism.Ioc;
using Xamarin.Forms;

namespace DryIoc
{
    public class Container : IContainerRegistry
    {
        readonly Dictionary<string, Type> _pages = new Dictionary<string, Type>();

        public void RegisterForNavigation<TView>(string name = null) where TView : Page
        {
            _pages[name ?? typeof(TView).Name] = typeof(TView);
        }

        public Type GetPageType(string name)
        {
            if (_pages.TryGetValue(name, out var type))
                return type;
            throw new KeyNotFoundException($"No page is registered for navigation as '{name}'.");
        }

        public object Resolve(Type type, params object[] args)
        {
            foreach (var constructor in type.GetConstructors().OrderByDescending(c => c.GetParameters().Length))
            {
                var values = constructor.GetParameters()
                    .Select(p => args.FirstOrDefault(p.ParameterType.IsInstanceOfType) ?? (p.HasDefaultValue ? p.DefaultValue : DBNull.Value))
                    .ToArray();
                if (!values.Contains(DBNull.Value))
                    return constructor.Invoke(values);
            }
            throw new InvalidOperationException($"{type} has no constructor that can be filled.");
        }
    }
}
