/*
 * Adds a registration option that makes Autofac choose a component's constructor only by how many
 * parameters were passed when resolving. The nested selector keeps the constructors whose
 * parameter count equals that number and requires exactly one of them; zero or several matches
 * fail resolution with DependencyResolutionException.
 */
using System.Collections.Generic;
using System.Linq;
using Autofac;
using Autofac.Builder;
using Autofac.Core;
using Autofac.Core.Activators.Reflection;

namespace Qualefen
{
    internal static class RegistrationBuilderExtensions
    {
        /// <summary>
        /// Builds the component with the constructor that takes exactly the parameters passed at resolve time, so
        /// no constructor argument is taken from the container.
        /// </summary>
        public static IRegistrationBuilder<TLimit, TActivatorData, TStyle> WithoutParameterResolution<TLimit, TActivatorData, TStyle>(
            this IRegistrationBuilder<TLimit, TActivatorData, TStyle> registration)
            where TActivatorData : ReflectionActivatorData
            => registration.UsingConstructor(new ExplicitParametersConstructorSelector());

        private sealed class ExplicitParametersConstructorSelector : IConstructorSelector
        {
            public BoundConstructor SelectConstructorBinding(BoundConstructor[] constructorBindings, IEnumerable<Parameter> parameters)
            {
                int count = parameters.Count();
                // Matching is by count only, not by type or name: with two parameters passed,
                // constructors (a) and (a, b) pick (a, b), but (a, b) and (x, y) both match and
                // the resolve throws.
                var matches = constructorBindings.Where(b => b.TargetConstructor.GetParameters().Length == count).ToList();

                if (matches.Count != 1)
                {
                    throw new DependencyResolutionException(
                        $"Expected one constructor taking the {count} parameter(s) passed, found {matches.Count}.");
                }

                // Exactly one match here, so this is its only element.
                return matches[0];
            }
        }
    }
}
