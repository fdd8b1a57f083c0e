/*
 * Represents one named, string-valued parameter attached to an Assembly, and builds the
 * "::"-delimited binding strings that identify it. The constructor requires an owning assembly and
 * a non-empty name, and stores the value through the Value setter so it is normalized from the
 * start. The binding code is built from the owner's current fields and UsesBpmParameters flag each
 * time it is read, so changing the owner changes this parameter's ToString, its ordering and its
 * equality.
 */
using System;

using Belmebex.Utilities;

namespace Belmebex.Integration.Assemblies
{
    /// <summary>
    /// Support parameterized types, with the passed-to-filepath
    /// </summary>
    public class AssemblyParameter : IBindable, IComparable<AssemblyParameter>, IEquatable<AssemblyParameter>
    {
        /// <summary>
        /// Fixed middle segment of the code-based binding code and of the display code.
        /// </summary>
        public static readonly string ParameterIdentifier = "Parameter";

        public AssemblyParameter(Assembly asm, string paramName) : this(asm, paramName, string.Empty) {}
        public AssemblyParameter(Assembly asm, string paramName, string paramValue)
        {
            // The owner is checked before the name, so a call with both missing reports the
            // missing assembly.
            if (asm == null)
            {
                throw new ArgumentNullException("Tried adding a parameter to a null assembly");
            }
            this.owningAssembly = asm;

            if (paramName == null)
            {
                throw new ArgumentNullException("Tried adding a null parameter name to an assembly");
            }
            else if (paramName == string.Empty)
            {
                throw new ArgumentException("Tried setting an assembly parameter having no name");
            }
            this.parameterName = paramName;

            this.Value = paramValue;
            this.Type = ParameterType.String; // The default parameter type
            this.NeedUpdateCadType = false;
        }

        /// <summary>
        /// Returns the text after the last "::", so "A10::Parameter::Width" gives "Width". A string
        /// without the delimiter gives an empty name.
        /// </summary>
        public static string GetNameFromBindingCode(string bindingCode)
        {
            int index = bindingCode.LastIndexOf(Assembly.Delimeter);
            if (-1 == index) { return string.Empty; }

            return bindingCode.Substring(index + Assembly.Delimeter.Length);
        }

        #region Public Properties
        public Assembly Assembly
        {
            get { return this.owningAssembly; }
        }

        public bool NeedUpdateCadType { get; set; }

        public string Name
        {
            get { return this.parameterName; }
        }

        public string Value
        {
            get { return this.parameterValue; }
            set
            {
                // Null, empty, or text with no letters or digits (as judged by
                // StringUtilities.ContainsAlphaNumericCharacters) is stored as empty. Anything
                // else is trimmed, so "  12 in " becomes "12 in".
                if (string.IsNullOrEmpty(value) || 
                    !StringUtilities.ContainsAlphaNumericCharacters(value))
                {
                    this.parameterValue = string.Empty;
                }
                else
                {
                    this.parameterValue = value.Trim();
                }
            }
        }

        public ParameterType Type
        {
            get { return this.assemblyParameterType; }
            set { this.assemblyParameterType = value; }
        }

        #endregion
        #region IBindable Members

        public string GetBindingValue()
        {
            return GetBindingCode() + Assembly.Delimeter + GetBindingDescription();
        }

        public string GetBindingCode()
        {
            // When the owner uses BPM parameters, the key is manufacturer::category::name, for
            // example "M::Doors::Width", instead of code::Parameter::name, for example
            // "A10::Parameter::Width".
            if (this.Assembly.UsesBpmParameters)
            {
                return this.Assembly.BuildingProductManufacturer + 
                    Assembly.Delimeter + 
                    this.Assembly.Category + 
                    Assembly.Delimeter + 
                    Name;
            }

            return this.Assembly.Code + 
                Assembly.Delimeter + 
                ParameterIdentifier + 
                Assembly.Delimeter + 
                Name;
        }

        public string GetBindingDescription()
        {
            return Value;
        }

        /// <summary>
        /// Always uses the code form, whatever the owner's UsesBpmParameters flag is.
        /// </summary>
        public string GetCodeForDisplay()
        {
            return this.Assembly.Code + 
                Assembly.Delimeter + 
                ParameterIdentifier + 
                Assembly.Delimeter + Name;
        }
        #endregion
        #region Overrides
        /// <summary>
        /// Binding code plus "::" plus value, for example "A10::Parameter::Width::12 in".
        /// Comparison and equality both rely on this string.
        /// </summary>
        public override string ToString()
        {
            return GetBindingValue();
        }
        #endregion

        #region IComparable Members

        /// <summary>
        /// Both strings are upper-cased first, so two parameters that differ only in letter case
        /// compare as 0 and are Equal.
        /// </summary>
        public int CompareTo(AssemblyParameter other)
        {
            return this.ToString().ToUpper().CompareTo(other.ToString().ToUpper());
        }

        #endregion

        #region IEquatable Members

        public bool Equals(AssemblyParameter other)
        {
            return this.ToString().ToUpper().Equals(other.ToString().ToUpper());
        }

        #endregion

        #region Private Data

        private Assembly owningAssembly;
        private string parameterName;
        private string parameterValue;
        private ParameterType assemblyParameterType;

        #endregion
    }
}
