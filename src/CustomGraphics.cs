/*
 * When UnityDefines.UseShieldFeatures is false, destroys every component of the listed bloom and
 * depth-of-field effect types that Resources.FindObjectsOfTypeAll returns. When it is true, the
 * components are left in place.
 */
using UnityEngine;

public class CustomGraphics
{
    private static System.Type[] m_typesToDisable = 
    {
        typeof( FastBloom ),
        typeof( Bloom ),
        typeof( DepthOfField34 ),
        typeof( BloomAndLensFlares ),
        typeof( DepthOfFieldScatter )
    };

    public static void CheckGraphicsFeatures()
    {
        // Read once before the loops; when true, the loops find components but destroy none.
        bool useShields = UnityDefines.UseShieldFeatures;

        foreach( System.Type type in m_typesToDisable )
        {
            MonoBehaviour[] monoBehaviours = Resources.FindObjectsOfTypeAll( type ) as MonoBehaviour[];
            foreach( MonoBehaviour monoBehaviour in monoBehaviours )
            {
                if( !useShields )
                {
                    GameObject.Destroy( monoBehaviour );
                }
            }
        }
    }
}
