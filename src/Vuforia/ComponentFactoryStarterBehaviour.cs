/*
 * In Awake, uses reflection to gather this class's own instance methods, both private and public,
 * and calls each one marked with FactorySetter as a parameterless Action. The only marked method
 * installs a VuforiaBehaviourComponentFactory as BehaviourComponentFactory.Instance. Awake runs
 * before any Start in the scene.
 */
using System;
using System.Linq;
using UnityEngine;

namespace Vuforia
{
    public class ComponentFactoryStarterBehaviour : MonoBehaviour
    {
        void Awake()
        {
            // We are collecting all (private/public) methods on this object that are marked with the [FactorySetter] attribute
            var methods = GetType().GetMethods(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly).ToList();
            // DeclaredOnly leaves out inherited methods, so only methods written in this class are
            // considered.
            methods.AddRange(GetType().GetMethods(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly));
            foreach (var method in methods)
            {
                foreach (var attribute in method.GetCustomAttributes(true))
                {
                    // The method runs once for each FactorySetter attribute it carries.
                    if (attribute is FactorySetter)
                    {
                        // If a method is marked with the FactorySetter attribute we simply invoke it.
                        // By doing this the user will be able to install his own factories for creation of
                        // all Vuforia Behaviour Components.
                        // This will be usually done for creating mock implementations of the Vuforia Behaviours for unit testing
                        var invokeable = Delegate.CreateDelegate(typeof(Action), this, method) as Action;
                        // A marked method must take no parameters and return void to bind to
                        // Action.
                        if (invokeable != null)
                            invokeable();
                    }
                }
            }
        }
        
        [FactorySetter]
        void SetBehaviourComponentFactory()
        {
            Debug.Log("Setting BehaviourComponentFactory");
            // Each instance of this component replaces the static factory again when it wakes.
            BehaviourComponentFactory.Instance = new VuforiaBehaviourComponentFactory();
        }
    }
}
