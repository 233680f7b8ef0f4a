/*
 * Declares marker attributes with no behaviour of their own. Each one only tags the kinds of
 * elements its AttributeUsage flags allow. RenameAttribute is the only one that carries data, a
 * target string.
 */
namespace Beebyte.Obfuscator {
    /// <summary>
    /// Allowed on classes and methods only.
    /// </summary>
    [System.AttributeUsageAttribute(System.AttributeTargets.Class | System.AttributeTargets.Method)]
    public class DoNotFakeAttribute : System.Attribute {
    }
    [System.AttributeUsageAttribute(System.AttributeTargets.Method)]
    public class ObfuscateLiteralsAttribute : System.Attribute {
    }
    [System.AttributeUsageAttribute(System.AttributeTargets.Class | System.AttributeTargets.Struct | System.AttributeTargets.Enum | System.AttributeTargets.Method | System.AttributeTargets.Property | System.AttributeTargets.Field | System.AttributeTargets.Interface | System.AttributeTargets.Delegate)]
    public class RenameAttribute : System.Attribute {
        readonly string target;
        /// <summary>
        /// Private, so the attribute can only be applied with the target argument, because C#
        /// attribute usage needs an accessible constructor.
        /// </summary>
        RenameAttribute() {}
        /// <summary>
        /// Stores the string as given, null included, and GetTarget returns it unchanged.
        /// </summary>
        public RenameAttribute(string target) {
            this.target = target;
        }
        public string GetTarget() {
            return target;
        }
    }
    [System.AttributeUsageAttribute(System.AttributeTargets.Class | System.AttributeTargets.Struct | System.AttributeTargets.Enum | System.AttributeTargets.Method | System.AttributeTargets.Property | System.AttributeTargets.Field | System.AttributeTargets.Event | System.AttributeTargets.Interface | System.AttributeTargets.Delegate)]
    public class ReplaceLiteralsWithNameAttribute : System.Attribute {
    }
    /// <summary>
    /// SkipAttribute and SkipRenameAttribute have the widest target lists and are the only two that
    /// also accept parameters.
    /// </summary>
    [System.AttributeUsageAttribute(System.AttributeTargets.Class | System.AttributeTargets.Struct | System.AttributeTargets.Enum | System.AttributeTargets.Method | System.AttributeTargets.Property | System.AttributeTargets.Field | System.AttributeTargets.Event | System.AttributeTargets.Interface | System.AttributeTargets.Parameter | System.AttributeTargets.Delegate)]
    public class SkipAttribute : System.Attribute {
    }
    [System.AttributeUsageAttribute(System.AttributeTargets.Class | System.AttributeTargets.Struct | System.AttributeTargets.Enum | System.AttributeTargets.Method | System.AttributeTargets.Property | System.AttributeTargets.Field | System.AttributeTargets.Event | System.AttributeTargets.Interface | System.AttributeTargets.Parameter | System.AttributeTargets.Delegate)]
    public class SkipRenameAttribute : System.Attribute {
    }
}
