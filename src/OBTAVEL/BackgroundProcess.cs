/*
 * Obsolete fluent wrapper around a LoadableObject. Each instance method forwards to the wrapped
 * loadable and returns this for chaining. It can wrap an existing loadable or a raw IEnumerator
 * under an identifier, and enumerating it returns the loadable's own enumerator.
 */
using System.Collections;
using UnityEngine;

namespace OBTAVEL
{	
    [System.Obsolete ("Logic moved to LoadableObject! BackgroundProcess will be removed.")]
    public class BackgroundProcess : IEnumerable 
	{
		public readonly LoadableObject loadable;

		public BackgroundProcess (LoadableObject loadable) 
        {
            this.loadable = loadable;
        }

        public BackgroundProcess(IEnumerator instruction, string identifier)
        {
            loadable = new LoadableObject.LoadableEnumerator(instruction, identifier);
        }

        public BackgroundProcess Start()
        {
            loadable.LoadAsync();
            return this;
        }

        public BackgroundProcess SetNecessaryAll()
        {
            loadable.SetNecessaryAll();
            return this;
        }
        
        public BackgroundProcess SetNecessaryFor (Scenes[] necessary_for_scenes)
        {
            loadable.SetNecessaryFor(necessary_for_scenes);
            return this;
        }

        public BackgroundProcess ClearNecessaryAll()
        {
            loadable.ClearNecessaryAll();
            return this;
        }

        public static void Abort (string identifier)
        {
            LoadableObject.AbortLoad(identifier);
        }

        public BackgroundProcess Abort()
        {
            // Aborts by disposing the wrapped loadable, while the static Abort goes through
            // LoadableObject.AbortLoad by identifier.
            loadable.Dispose();
            return this;
        }

        public IEnumerator GetEnumerator() 
        {
            return loadable.GetEnumerator();
        }
    }
}
