/*
 * Groups small helpers with a level-based stat calculator. EventTreeNodeList stamps its owner onto
 * each node it adds, the Pre4-named GameObject extensions forward to SetActive and
 * activeInHierarchy, and the SecurityElement extensions search direct children by tag and read
 * typed attributes. ProgressionCalculator parses an XML resource with SecurityParser into per-key
 * default values and level ranges of equation strings. GetValue then picks the range covering a
 * level, substitutes default, index, prev and eval(N) terms, evaluates the text and caches the
 * result per key and level. Loading or ClearEquations empties that cache, while SetDefaultValue
 * and AddEquation leave it alone.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Security;
using Mono.Xml;
using UnityEngine;

using Object = UnityEngine.Object;

#pragma warning disable 618

public class EventTreeNodeList : List<EventTreeNode> {
	public EventTreeNode Parent;
	
	public EventTreeNodeList(EventTreeNode Parent) {
		this.Parent = Parent;
	}
	
	/// <summary>
	/// Hides List.Add rather than overriding it, so Parent is set only when the call goes through
	/// an EventTreeNodeList reference; Add through a List&lt;EventTreeNode&gt; variable, AddRange
	/// or Insert leave Parent untouched.
	/// </summary>
	public EventTreeNode Add(EventTreeNode Node) {
		base.Add(Node);
		Node.Parent = Parent;
		return Node;
	}
	
	public override string ToString() {
		return "Count=" + base.Count;
	}
}


// --- Some Unity4 backward compatibility methods.
public static class GameObjectPre4Support {
	/// <summary>
	/// Pre-4 code uses gameObject.active to determine if the gameObject is active. This code is the same as what the
	/// Unity setting controls.
	/// </summary>
	/// <param name="self">GameObject to check whether it is in a active state.</param>
	/// <returns>true if the object is active, otherwise false.</returns>
	public static bool GetActivePre4(this GameObject self) {
		// activeInHierarchy is false whenever a parent is inactive, even if this object's own flag
		// is on.
		return self.activeInHierarchy ;
	}
	
	/// <summary>
	/// Sets a flag that controls if the gameObject is active.
	/// </summary>
	/// <param name="self">GameObject to change the active state.</param>
	/// <param name="active">Whether or not to set the active flag.</param>
	public static void SetActivePre4(this GameObject self, bool active) {
		self.SetActive(active);
	}
	
	/// <summary>
	/// Flags the Gameobject to be active or not.
	/// </summary>
	/// <param name="self"></param>
	/// <param name="active"></param>
	public static void SetActiveRecursivelyPre4(this GameObject self, bool active) {
		// Children keep their own flags; their activeInHierarchy simply follows this object.
		self.SetActive(active);
	}
}

namespace System.Security {
	/// <summary>
	/// Provides a set of static extension methods for managing a SecurityElement.
	/// </summary>
	public static class SecurityElementExtensions {
		/// <summary>
		/// Gets the index of the next occuring child node within the specifed SecurityElement that uses the given tag.
		/// </summary>
		/// <param name="self">Element to get the child element.</param>
		/// <param name="tag">Tag to find within the element.</param>
		/// <param name="fromIndex">From index to search for the Child element.</param>
		/// <returns></returns>
		public static SecurityElement GetNextElementWithTag(this SecurityElement self, string tag, ref int fromIndex) {
			// If no tag specified, or no children, then we do not search any further. 
			if (tag == null)
				return null;
			
			if (self.Children == null)
				return null;
			
			// Make sure that from position is not negative.
			// Move the index to the next element
			fromIndex++;
			// fromIndex is advanced first, so pass -1 to start at the first child. A match leaves
			// it at that child's index, so the next call resumes after it, and a miss leaves it at
			// Children.Count. For children a, b, a and tag a, successive calls return indices 0,
			// 2, then null.
			if (fromIndex < 0)
				fromIndex = 0;
			
			// Loop through the child elements.
			while (fromIndex < self.Children.Count) {
				// If the Element is an ElementTag and the tag name matches, the return the element.
				SecurityElement sei = (SecurityElement)self.Children[fromIndex];
				if (sei.Tag == tag) {
					return sei;
				}
				fromIndex++;
			}
			
			// There was no element found.
			return null;
		}
		
		/// <summary>
		/// Gets an array of Child elements within the SecurityElement that use the indicated tag.
		/// </summary>
		/// <param name="self">Element to get the child element.</param>
		/// <param name="tag">Tag to find within the element.</param>
		/// <returns>An array of SecurityElements that uses the tag.</returns>
		public static System.Collections.ArrayList GetElementsByTagName(this SecurityElement self, string tag) {
			// Always returns a list, empty when nothing matches, and looks only at direct
			// children, each cast to SecurityElement.
			System.Collections.ArrayList ElementsFound = new System.Collections.ArrayList();
			
			// If no tag specified, or no children, then return empty array.
			if (tag == null)
				return ElementsFound;
			
			if (self.Children == null)
				return ElementsFound;
			
			// Loop through the child elements.
			for (int i = 0; i < self.Children.Count; i++) {
				// If the Element is an ElementTag and the tag name matches, then add to the found elements.
				SecurityElement sei = (SecurityElement)self.Children[i];
				if (sei.Tag == tag) {
					ElementsFound.Add(sei);
				}
			}
			
			return ElementsFound;
		}
		
		/// <summary>
		/// Determines if the element contains all of the values
		/// </summary>
		/// <param name="securityElement"></param>
		/// <param name="attributes"></param>
		/// <returns></returns>
		public static bool HasAttributes(this SecurityElement securityElement, params string[] attributes) {
			// A missing attribute table gives false even for an empty name list; with a table, an
			// empty list gives true.
			if (securityElement.Attributes == null)
				return false;
			
			foreach (string attriute in attributes) {
				if (!securityElement.Attributes.ContainsKey(attriute))
					return false;
			}
			
			return true;
		}
		
		/// <summary>
		/// Returns a the parameter value for the security element.
		/// </summary>
		/// <param name="parameter">Parameter to be converted.</param>
		/// <returns>A parsed object based on the type indicated in the node. If no type, then returns null.</returns>
		public static object ParameterValue(this SecurityElement parameter) {
			// The default return values is nothing, unless we know what the element is trying to convert.
			object ParameterValue = null;
			
			// Get the string type and convert it accordingly.
			var paramType = parameter.Attribute("type");
			// A missing or unknown type yields null. A known type with unparsable text throws, and
			// the numeric parses read the text with the current culture.
			if (paramType == "string") {
				ParameterValue = parameter.Text;
			} else if (paramType == "bool") {
				ParameterValue = bool.Parse(parameter.Text);
			} else if (paramType == "float") {
				ParameterValue = float.Parse(parameter.Text);
			} else if (paramType == "int") {
				ParameterValue = int.Parse(parameter.Text);
			}
			
			return ParameterValue;
		}
		
		
		/// <summary>
		/// Looks to the security element to parse a certain attribute. If unable to locate the attribute or string parse fail, then returns the default value provided.
		/// </summary>
		/// <typeparam name="T">Type of value to be converted</typeparam>
		/// <param name="root">SecurityElement that represents the element to be converted.</param>
		/// <param name="name">Name of the element to be converted.</param>
		/// <param name="parser">Delegate to use to convert a string to the type specified. <example>int.Parse</example></param>
		/// <param name="defaultValue">Default value of the type specified if it is not able to be determined from the element.</param>
		/// <returns>A value of the type specified if able to determine from the element values. OTherwise returns the default value.</returns>
		public static T TryParseAttribute<T>(this SecurityElement root, string name, Func<string, T> parser, T defaultValue = default(T)) {
			T val = defaultValue;
			// try to locate the attribute
			string attribStr = root.Attribute(name);
			// A missing or empty attribute keeps defaultValue, but parser exceptions are not
			// caught, so an unparsable value reaches the caller as an exception.
			if (!string.IsNullOrEmpty(attribStr)) {
				// attribute the attribute so override val
				val = parser(attribStr);
			}
			
			// return type specified.
			return val;
		}
		
		/// <summary>
		/// Tries to retrieve an attribute from the element. If the attribute does not exit and no default value is provided, then returns null.
		/// </summary>
		/// <param name="root">SecurityElement that represents the element to be converted.</param>
		/// <param name="name">Name of the element to be converted.</param>
		/// <param name="defaultValue">Default value if it is not able to be determined from the element.</param>
		/// <returns>The attribute value if able to determine from the element values. OTherwise returns the default value.</returns>
		public static string TryParseAttribute(this SecurityElement root, string name, string defaultValue = null) {
			string val = defaultValue;
			// try to locate the attribute
			string attribStr = root.Attribute(name);
			// An empty value counts as missing.
			if (!string.IsNullOrEmpty(attribStr)) {
				// attribute the attribute so override val
				val = attribStr;
			}
			
			// return type specified.
			return val;
		}
	}
}

namespace TelraTia {
	public class ProgressionCalculator {
		
		// Structure used to store the equations
		private struct sEquationData
		{
			/// <summary>
			/// startingAt and endingAt are inclusive; endingAt is ignored while isToInfinity is
			/// set, and an "at" entry has both equal.
			/// </summary>
			public int		startingAt;
			public int 		endingAt;
			public bool		isToInfinity;
			public string 	equation;
		};
		
		/// <summary>
		/// Fallback per key: returned for negative levels and uncovered levels, and substituted for
		/// "default" inside equations.
		/// </summary>
		private Dictionary<string, float> 										m_DefaultValues			= new Dictionary<string, float>();
		/// <summary>
		/// Ranges per key, kept sorted by startingAt because FindEquation stops at the first range
		/// starting above the level.
		/// </summary>
		private Dictionary<string, List<sEquationData>> 						m_Equations				= new Dictionary<string, List<sEquationData>>();
		/// <summary>
		/// Results per key and level; only ClearEquations empties it.
		/// </summary>
		private Dictionary<string, Dictionary<int, float>>  					m_PreCalculatedValues	= new Dictionary<string, Dictionary<int, float>>();
		
		public ProgressionCalculator()
		{
		}
		public void ClearEquations(bool doClearDefaultValue = true)
		{
			if(doClearDefaultValue)
			{
				m_DefaultValues.Clear();
			}
			m_Equations.Clear();
			m_PreCalculatedValues.Clear();
		}

		public void LoadEquationFile(string xmlFilePath)
		{
			// Cleanup all data
			this.ClearEquations();
			
			// The path is relative to a Resources folder and has no extension; a missing asset
			// leaves xmlFile null, and the next line throws.
			TextAsset xmlFile       = Resources.Load(xmlFilePath) as TextAsset;
			
			SecurityParser p        = new SecurityParser();
			p.LoadXml(xmlFile.text);
			SecurityElement root    = p.ToXml();
			
			// get default values
			SecurityElement fDefault    = root.SearchForChildByTag("default");
			// Every attribute of the first "default" child is a key with its default value, so
			// that element must exist and each value must parse as a float.
			Hashtable defaultValues     = fDefault.Attributes;
			foreach(string element in defaultValues.Keys)
			{
				m_DefaultValues.Add(element, float.Parse( (string)defaultValues[element], CultureInfo.InvariantCulture));
			}
			
			// get all progressions
			ArrayList progressions = root.GetElementsByTagName("progression");
			if(progressions != null)
			{
				foreach(SecurityElement progression in progressions)
				{
					// Keys must be unique across progressions, since m_Equations.Add throws on a
					// repeat.
					string key              = progression.Attribute("key");
					ArrayList calculations  = progression.GetElementsByTagName("calcul");
					if(calculations != null)
					{
						List<sEquationData> eqn     = new List<sEquationData>();
						foreach(SecurityElement calcul in calculations)
						{
							sEquationData elt;
							elt             = new sEquationData();
							
							string from     = calcul.Attribute("from");
							if(from != null)
							{
								elt.startingAt      = int.Parse( from );
								string to           = calcul.Attribute("to");
								// A "from" with no "to", or with to="inf", never ends.
								if(to == "inf" || to == null)
								{
									elt.endingAt        = 0 ;
									elt.isToInfinity    = true;
								}
								else
								{
									elt.isToInfinity    = false;
									elt.endingAt        = int.Parse( to );
								}
							}
							else
							{
								string at           = calcul.Attribute("at");
								if(at != null)
								{
									elt.startingAt      = int.Parse( at );
									elt.endingAt        = elt.startingAt;
								}
								else
								{
									// The entry is still added after this error, with both bounds
									// 0 and not infinite, so it applies at level 0.
									Debug.LogError("Error Parsing the progression equation! From, to or at is not specified!!!" );
								}
							}
							
							elt.equation    = calcul.Attribute("equation");
							if(elt.equation == null)
							{
								Debug.LogError("ProgressionCalculator.LoadEquationFile(): No equation was defined in "+key+" progressions!");
							}
							
							// File order does not matter after the sort below, but List.Sort is
							// unstable, so entries sharing a start may end up in either order.
							eqn.Add(elt);
						}
						// sort the list
						eqn.Sort( (p1,p2) => {return p1.startingAt.CompareTo(p2.startingAt);} );
						m_Equations.Add(key,eqn);
					}
				}
			}
			
		}
		
		public float GetValue(string key, int progressLevel)
		{
			// Negative levels return the default at once, bypassing equations and cache; an
			// unknown key throws KeyNotFoundException here and in the later default lookups.
			if(progressLevel < 0)
			{
				return m_DefaultValues[key];
			}
			
			if(m_PreCalculatedValues.ContainsKey(key))
			{
				if(m_PreCalculatedValues[key].ContainsKey(progressLevel))
				{
					return m_PreCalculatedValues[key][progressLevel];
				}
			}
			
			
			string equationStr      = FindEquation(key, progressLevel);
			
			float res               = 0.0f;
			
			// An uncovered level falls back to the default, and that result is cached like any
			// other.
			if(equationStr == string.Empty)
			{
				res                     = m_DefaultValues[key];
			}
			else
			{
				// Substitution is plain text: with default 10 at level 3, "default+index*2"
				// becomes "10+3*2".
				equationStr             = equationStr.Replace("default", m_DefaultValues[key].ToString(CultureInfo.InvariantCulture) );
				equationStr             = equationStr.Replace("index", progressLevel.ToString() );
				
				// the previous value
				if(equationStr.Contains("prev"))
				{
					// prev recurses one level down, so the first call at level 100 computes every
					// level below it once; at level 0, prev is 0.
					float prevVal           = 0.0f;
					if(progressLevel-1>=0)
					{
						prevVal                 = GetValue(key, progressLevel-1);
					}
					equationStr                = equationStr.Replace("prev", prevVal.ToString(CultureInfo.InvariantCulture) );
				}
				
				// any value at anytime of any equation
				while(equationStr.Contains("eval("))
				{
					// Each eval(N) becomes this key's value at level N, and Replace swaps every
					// identical occurrence: "eval(3)*2" at level 5 becomes "12*2" when level 3
					// gives 12. Only a direct self-reference is caught and replaced by 0; a cycle
					// through other levels keeps recursing.
					int indexOF             = equationStr.IndexOf("eval(");
					int lastIndexOf         = equationStr.IndexOf(')',indexOF);
					string evaltoReplace    = equationStr.Substring(indexOF,lastIndexOf-indexOF+1);
					
					int l                   = evaltoReplace.IndexOf('(');
					int toEvaluate          = int.Parse(evaltoReplace.Substring(l+1, evaltoReplace.IndexOf(')')-l-1));
					
					float evaluatedVal      = 0.0f;
					if(toEvaluate != progressLevel)
					{
						evaluatedVal            = GetValue(key, toEvaluate);
					}
					else
					{
						Debug.LogError("You can't evaluate the value of index: "+toEvaluate +" while already evaluating it! This is an Infinite loop! Value will be 0.");
					}
					equationStr             = equationStr.Replace(evaltoReplace, evaluatedVal.ToString(CultureInfo.InvariantCulture) );
				}
				
				res                     =   TelraTia.Math.MathEvaluator.EvaluateEquation(equationStr);
			}
			
			if(!m_PreCalculatedValues.ContainsKey(key) )
			{
				m_PreCalculatedValues[key]  = new Dictionary<int, float>( );
			}
			
			// Cached values stay fixed, so later SetDefaultValue or AddEquation calls do not
			// change levels already computed until ClearEquations runs.
			m_PreCalculatedValues[key][progressLevel] = res;
			
			return res;
		}
		
		public void SetDefaultValue(string key, float val)
		{
			m_DefaultValues[key]            = val;
		}
		
		public void AddEquation(string key, int at, string equation)
		{
			AddEquation(key, at, at, equation);
		}
		
		/// <summary>
		/// Adds an equation per key of progression. The equation applies from the startingAt progression level up to the endingAt level.
		/// A negative endingAt, or one below startingAt, makes the equation apply to infinity.
		/// </summary>
		/// <param name="key">
		/// The stat name you wish to add an equation
		/// </param>
		/// <param name="startingAt">
		/// The progression level that will start initiating this equation
		/// </param>
		/// <param name="endingAt">
		/// The progression level that will end up initiating this equation.
		/// </param>
		/// <param name="equation">
		/// Equation to evaluate at this progression level
		/// </param>
		public void AddEquation(string key, int startingAt, int endingAt, string equation)
		{
			if(!m_Equations.ContainsKey(key))
			{
				m_Equations[key] = new List<sEquationData>();
			}
			
			sEquationData eqnData;
			eqnData = new sEquationData();
			eqnData.startingAt = startingAt;
			if(endingAt < 0 || endingAt < startingAt)
			{
				eqnData.isToInfinity = true;
			}
			else
			{
				eqnData.isToInfinity = false;
				eqnData.endingAt = endingAt;
			}
			eqnData.equation = equation;
			
			m_Equations[key].Add(eqnData);
			// Re-sorting after every insert keeps the order FindEquation relies on.
			m_Equations[key].Sort( (p1,p2) => {return p1.startingAt.CompareTo(p2.startingAt);} );
		}
		
		private string FindEquation(string key, int progressLevel)
		{
			// Walks ranges by start: an exact start match wins at once, a covering range is
			// remembered but may be overridden by a later-starting one, and the first range
			// starting above the level stops the search. With A running "from 1" to infinity and B
			// "at 5", level 7 gives A, level 5 gives B, and level 0 gives the empty string,
			// meaning the default.
			string equationStr      = string.Empty;
			if(m_Equations.ContainsKey(key))
			{
				foreach(sEquationData eqn in m_Equations[key])
				{
					if(progressLevel == eqn.startingAt)
					{
						equationStr     = eqn.equation;
						break;
					}
					else if(progressLevel > eqn.startingAt)
					{
						if(eqn.isToInfinity || progressLevel <= eqn.endingAt)
						{
							equationStr     = eqn.equation;
						}
					}
					else
					{
						break;
					}
				}
			}
			return equationStr;
		}
	}
}
#pragma warning restore 618
