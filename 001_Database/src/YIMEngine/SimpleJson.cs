using System;


namespace YIMEngine
{
	/// <summary>
	/// Values are set explicitly from 0 to 4; InArray is zero and so the default.
	/// </summary>
	internal enum Condition
	{
		InArray			= 0,
		InObject		= 1,
		NotAProperty	= 2,
		Property		= 3,
		Value			= 4
	}

	// Summary:
	//     A delegate for converting a JSON string into an runtime type.
	//
	// Parameters:
	//   input:
	//     A System.Object converted from a JSON 
	//
	// Returns:
	//     A converted System.Object of any type
	internal delegate object ImporterFunc(object input);

	// Summary:
	//     A strongly typed delegate for converting a JSON string into an runtime
	//     type.
	//
	// Parameters:
	//   input:
	//     A strongly typed funcion to convert the JSON into the desired runtime
	//     type
	//
	// Returns:
	//     A converted type
	public delegate TValue ImporterFunc<TJson, TValue>(TJson input);

	// Summary:
	//     A strongly typed delegate for converting a runtime type into a JSON
	//     string.
	//
	// Parameters:
	//   obj:
	//     A strongly typed funcion to convert the runtime type into JSON
	//
	//   writer:
	//     The writer to which to serialize the object
	public delegate void ExporterFunc<T>(T obj, JsonWriter writer);

	// Summary:
	//     A delegate for converting a runtime object to a JSON string.
	//
	// Parameters:
	//   obj:
	//     A System.Object of to convert to JSON
	//
	//   writer:
	//     The writer to which to serialize the object
	internal delegate void ExporterFunc(object obj, JsonWriter writer);

}
