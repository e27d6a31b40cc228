/*
 * Supports revision checks and PATCH handling on models. Each ApplyPatch overload takes a lambda
 * naming one property or field, resolves it to reflection info through _GetMemberInfo, writes the
 * patched value into the target and returns the target for chaining. The JsonElement overload
 * chooses between skipping, resetting and setting from the element's kind. The HubTimedValuePatch
 * overload reads the current timed value, patches it and writes it back.
 */
using System.Linq.Expressions;
using System.Text.Json;
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub;

public static class EHCommonModelsExtensions
{
    public static void ThrowIfRevisionNotMatched(this string requestedRev, string currentRev)
    {
        // A null or empty requested revision means no check was asked for, so any current revision
        // passes. Otherwise a mismatch is reported as a Conflict.
        if (string.IsNullOrEmpty(requestedRev)) return;

        if (requestedRev != currentRev)
        {
            throw new EHubException(EHubError.Conflict, $"Revision '{requestedRev}' is not matched to current revision '{currentRev}'.");
        }
    }

    //---------------------------
    // PATCH() 보조용 함수
    //---------------------------
    private static (System.Reflection.PropertyInfo? prop, System.Reflection.FieldInfo? field) _GetMemberInfo<T, TMember>(Expression<Func<T, TMember>> expression)
    {
        // Only a direct member access such as x => x.Name is accepted; a body with a cast or a
        // method call throws an Internal error.
        if (expression.Body is MemberExpression memberExpr)
        {
            if (memberExpr.Member is System.Reflection.PropertyInfo propInfo)
            {
                return (propInfo, null);
            }
            if (memberExpr.Member is System.Reflection.FieldInfo fieldInfo)
            {
                return (null, fieldInfo);
            }
        }
        throw new EHubException(EHubError.Internal);
    }

    public static T ApplyPatch<T, TMember>(this T target, TMember patch, Expression<Func<T, TMember>> memberSelector)
    {
        var (prop, f) = _GetMemberInfo(memberSelector);
        if (prop != null)
        {
            prop.SetValue(target, patch);
        }
        else if (f != null)
        {
            f.SetValue(target, patch);
        }
        return target;
    }

    public static T ApplyPatch<T, TMember>(this T target, JsonElement patch, Expression<Func<T, TMember>> memberSelector)
    {
        // Undefined means the member was absent from the patch document, so the target is left
        // untouched. An explicit JSON null resets the member to default.
        if (patch.ValueKind == JsonValueKind.Undefined)
        {
            return target;
        }
        else if (patch.ValueKind == JsonValueKind.Null)
        {
            target.ApplyPatch((TMember?)default, memberSelector);
        }
        else
        {
            var value = patch.JsonElementTo<TMember>();
            target.ApplyPatch(value, memberSelector);
        }
        return target;
    }

    // Patch
    public static T ApplyPatch<T, TMember>(this T target, HubTimedValuePatch? patch, Expression<Func<T, HubTimedValue<TMember>>> memberSelector)
    {
        if ((patch is { } patch2) &&
                (patch2.value.ValueKind != JsonValueKind.Undefined)
        )
        {
            var (prop, f) = _GetMemberInfo(memberSelector);
            if (prop != null)
            {
                var value = prop.GetValue(target) as HubTimedValue<TMember>?;
                // Reflection returns the current value as a copy, so the patched result has to be
                // written back with SetValue. A null or mismatched current value starts from
                // default before patching.
                prop.SetValue(target, (value ?? default).Patch(patch2));
            }
            else if (f != null)
            {
                var value = f.GetValue(target) as HubTimedValue<TMember>?;
                f.SetValue(target, (value ?? default).Patch(patch2));
            }
        }
        return target;
    }
}
