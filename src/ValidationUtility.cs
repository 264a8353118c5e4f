/*
 * Static holder for a helper that takes a validation callback as an Action.
 */
using System;

using UnityEngine;

public static class ValidationUtility {
    public static void SafeOnValidate(Action onValidateAction) {
    }
}
