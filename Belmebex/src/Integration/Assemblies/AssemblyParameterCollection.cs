/*
 * Holds one assembly's parameters in a SortedList keyed by parameter name, so enumeration yields
 * AssemblyParameter objects in key order. Parameters created through Add(name, value) or the
 * indexer are bound to the collection's owning assembly. Lookups by name are case-sensitive.
 */
using System.Collections.Generic;
using System.Collections;


namespace Belmebex.Integration.Assemblies
{
    public class AssemblyParameterCollection : IEnumerable
    {
        #region Public Interface

        public AssemblyParameterCollection(Assembly owningAssembly)
        {
            assembly = owningAssembly;
            this.parameters = new SortedList<string, AssemblyParameter>();
        }

        /// <summary>
        /// Reading an unknown name throws KeyNotFoundException. Writing updates an existing
        /// parameter in place, or adds a new one when the name is absent.
        /// </summary>
        public string this[string parameterName]
        {
            get { return parameters[parameterName].Value; }
            set
            {
                AssemblyParameter parameter;
                if (TryGetParameter(parameterName, out parameter))
                {
                    parameter.Value = value;
                }
                else
                {
                    Add(parameterName, value);
                }
            }
        }

        /// <summary>
        /// The parameter is constructed before insertion, so a null or empty name throws from the
        /// constructor. A name that is already present throws from SortedList.Add.
        /// </summary>
        public void Add(string parameterName, string parameterValue)
        {
            AssemblyParameter parameter = new AssemblyParameter(this.Assembly, parameterName, parameterValue);
            this.parameters.Add(parameterName, parameter);
        }

        /// <summary>
        /// The parameter is keyed by its own Name. Its Assembly is not checked against this
        /// collection's owner.
        /// </summary>
        public void Add(AssemblyParameter parameter)
        {
            this.parameters.Add(parameter.Name, parameter);
        }

        /// <summary>
        /// Returns a new collection with the same owner that holds the same parameter objects whose
        /// NeedUpdateCadType is set. The result is empty when no parameter is flagged.
        /// </summary>
        public AssemblyParameterCollection GetParametersNeedingUpdate()
        {
            AssemblyParameterCollection parametersToUpdate = new AssemblyParameterCollection(this.Assembly);

            foreach (AssemblyParameter parameter in this)
            {
                if (parameter.NeedUpdateCadType)
                {
                    parametersToUpdate.Add(parameter);
                }
            }

            return parametersToUpdate;
        }

        public bool Remove(string parameterName)
        {
            return this.parameters.Remove(parameterName);
        }

        public void Clear()
        {
            this.parameters.Clear();
        }

        #endregion
        #region IEnumerable Members

        /// <summary>
        /// Yields values only, so a foreach over this collection sees AssemblyParameter objects,
        /// not key/value pairs.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return this.parameters.Values.GetEnumerator();
        }
        #endregion
        #region Properties

        public Assembly Assembly { get { return this.assembly; } }
        public int Count { get { return this.parameters.Count; } }

        #endregion
        #region Private Functions

        public bool Contains(string parameterName)
        {
            return parameters.ContainsKey(parameterName);
        }

        public bool TryGetParameter(string parameterName, out AssemblyParameter parameter)
        {
            return parameters.TryGetValue(parameterName, out parameter);
        }

        #endregion
        #region Private Data

        Assembly assembly;
        SortedList<string, AssemblyParameter> parameters;

        #endregion
    }
}
