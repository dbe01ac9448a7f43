using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using ZALNENOR.AssetProtection.Asset;
using ZALNENOR.AssetProtection.Logging;
using ZALNENOR.AssetProtection.Protected;
using UnityEngine;
using Object = UnityEngine.Object;
using Logger = ZALNENOR.AssetProtection.Logging.Logger;

namespace ZALNENOR.AssetProtection.Behaviour {
  /// <summary>
  /// Facilitates loading assets into components during runtime.
  /// </summary>
  [Serializable]
  public class ProtectedAssetLoader : MonoBehaviour {

    /// <summary>
    /// Array of string representing types.
    /// </summary>
    [SerializeField]
    private string[] typeArray = { "" };
    
    /// <summary>
    /// Array of string representing properties.
    /// </summary>
    [SerializeField]
    private string[] propertyArray = { "" };
    
    /// <summary>
    /// Array of string representing GUIDs (Globally Unique Identifiers).
    /// </summary>
    [SerializeField]
    private string[] guidArray = { "" };

    /// <summary>
    /// Loads the protected assets into the configured component properties.
    /// </summary>
    private void Awake() {
      
      Logger.Log( "ProtectedAssetLoader", "Loading Assets for: " + gameObject.name );

      // The three arrays are parallel. Index i names a component type, a property on that
      // component, and its GUID or GUIDs. propertyArray and guidArray must be at least as long as
      // typeArray.
      for( var var_I = 0; var_I < typeArray.Length; var_I++ ) {
        
        var var_Component = GetComponent( typeArray[var_I] );

        // Components that are not present are skipped without a log.
        if( var_Component == null ) continue;
        
        Type var_Type = var_Component.GetType();

        // Walks up through base types, because DeclaredOnly limits each pass to properties
        // declared on that one type.
        while(var_Type != null) {

          var var_PropertyInfo = var_Type.GetProperties( BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly );

          foreach( var var_Info in var_PropertyInfo ) {
          
            if( var_Info.Name == propertyArray[var_I] ) {

              if( var_Info.PropertyType.IsArray ) {
            
                // Array properties take a comma-separated GUID list, so "a,b" fills a two-element
                // array. Spaces are not trimmed.
                var var_GuidArray = guidArray[var_I].Split( ',' );
                var var_AssetArray = new Object[var_GuidArray.Length];
            
                for( var var_J = 0; var_J < var_GuidArray.Length; var_J++ ) {
              
                  var_AssetArray[var_J] = ProtectedResources.LoadAssetFromGuid( var_GuidArray[var_J] );
              
                }

                // Tries a correctly typed array first. If an element is not assignable to the
                // element type, the plain Object[] is assigned instead.
                try {
                  var_Info.SetValue(var_Component, ConvertArray(var_AssetArray, var_Info.PropertyType.GetElementType()), null);
                } catch( Exception ) {
                  var_Info.SetValue(var_Component, var_AssetArray, null);
                }
            
              } else {
            
                var var_Asset = ProtectedResources.LoadAssetFromGuid( guidArray[var_I] );

                try {
                  // ChangeType returns the value as is when it already has the target type;
                  // otherwise it needs IConvertible. On failure the raw asset is assigned.
                  var_Info.SetValue(var_Component, Convert.ChangeType(var_Asset, var_Info.PropertyType), null);
                } catch (Exception) {
                  var_Info.SetValue(var_Component, var_Asset, null);
                }
            
              }
          
            }
          }

          var_Type = var_Type.BaseType;
        }
      }
      
    }

    /// <summary>
    /// Converts an array of UnityEngine.Object to an IList of a specified type.
    /// </summary>
    /// <param name="_Array">The array of Unity Engine objects to convert.</param>
    /// <param name="_TargetType">The target type to convert the array to.</param>
    /// <returns>An IList of the specified type representing the converted array.</returns>
    private IList ConvertArray(Object[] _Array, Type _TargetType ) {
      
      // Array.SetValue throws when an element does not fit _TargetType, and the caller catches
      // that.
      var var_Array = Array.CreateInstance(_TargetType, _Array.Length);

      for( var var_I = 0; var_I < _Array.Length; var_I++ ) {
      
        var_Array.SetValue(_Array[var_I], var_I);
      
      }

      return var_Array;
    }
  }
}
