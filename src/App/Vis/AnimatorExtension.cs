/*
 * Extension that reports whether an Animator declares a parameter with exactly the given name,
 * compared case-sensitively.
 */
using System;
using UnityEngine;

namespace App.Vis
{
    public static class AnimatorExtension
    {
        public static bool ContainsParam(this Animator animator, string paramName)
        {
            return Array.Find(animator.parameters, x => x.name == paramName) != null;
        }
    }
}
