/*
 * Linear remap between ranges: 5 in 0..10 becomes 0.5 in 0..1.
 */
using UnityEngine;

public static class ExtensionMethods {
     public static float Remap (this float value, float from1, float to1, float from2, float to2) 
     {
         return (value - from1) / (to1 - from1) * (to2 - from2) + from2;
     }
}
