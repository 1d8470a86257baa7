/*
 * Carries the names of validators, looked up in FdkManifestInfo.Validators, for one manifest
 * property.
 */
using System;

namespace Fdk.Common.FdkManifest
{
    public class FdkManifestInfoValidatorAttribute : Attribute
    {
        public FdkManifestInfoValidatorAttribute(params string[] validators)
        {
            Validators = validators;
        }

        public string[] Validators { get; set; }
    }
}
