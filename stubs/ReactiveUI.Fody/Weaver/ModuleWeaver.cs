// Weaver of the ReactiveUI.Fody stand-in (the package is not served), run by the served Fody package.
// [Reactive] auto-property: the setter becomes this.RaiseAndSetIfChanged(ref <backing field>, value, "Name").
// [ObservableAsProperty]: a field "$Name" of type ObservableAsPropertyHelper<T> is added, which ToPropertyEx fills,
// and the getter becomes "$Name == null ? default(T) : $Name.Value".
using System.Collections.Generic;
using System.Linq;
using Fody;
using Mono.Cecil;
using Mono.Cecil.Cil;
using Mono.Cecil.Rocks;

namespace ReactiveUI.Fody
{
    public class ModuleWeaver : BaseModuleWeaver
    {
        const string ReactiveAttribute = "ReactiveUI.Fody.Helpers.ReactiveAttribute";
        const string ObservableAsPropertyAttribute = "ReactiveUI.Fody.Helpers.ObservableAsPropertyAttribute";

        MethodDefinition raiseAndSetIfChanged;
        TypeDefinition helperType;

        public override IEnumerable<string> GetAssembliesForScanning()
        {
            yield return "mscorlib";
            yield return "netstandard";
            yield return "ReactiveUI";
        }

        /// <summary>
        /// Only [Reactive] and [ObservableAsProperty] properties are woven here. The
        /// ReactiveUI.Fody weaver also rewrites properties marked with [ReactiveDependency], and
        /// this stub leaves those properties as they are.
        /// </summary>
        public override void Execute()
        {
            raiseAndSetIfChanged = FindTypeDefinition("ReactiveUI.IReactiveObjectExtensions").Methods
                .First(m => m.Name == "RaiseAndSetIfChanged");
            helperType = FindTypeDefinition("ReactiveUI.ObservableAsPropertyHelper`1");

            foreach (var type in ModuleDefinition.GetTypes().ToList())
            {
                foreach (var property in type.Properties.ToList())
                {
                    if (HasAttribute(property, ReactiveAttribute))
                        WeaveReactive(type, property);
                    if (HasAttribute(property, ObservableAsPropertyAttribute))
                        WeaveObservableAsProperty(type, property);
                }
            }
        }

        static bool HasAttribute(PropertyDefinition property, string name) =>
            property.CustomAttributes.Any(a => a.AttributeType.FullName == name);

        /// <summary>The type as seen from its own members (with its own generic parameters).</summary>
        static TypeReference SelfReference(TypeDefinition type)
        {
            if (!type.HasGenericParameters)
                return type;
            var instance = new GenericInstanceType(type);
            foreach (var parameter in type.GenericParameters)
                instance.GenericArguments.Add(parameter);
            return instance;
        }

        static FieldReference FieldOf(TypeDefinition type, FieldDefinition field) =>
            type.HasGenericParameters ? new FieldReference(field.Name, field.FieldType, SelfReference(type)) : (FieldReference)field;

        void WeaveReactive(TypeDefinition type, PropertyDefinition property)
        {
            var backingField = type.Fields.FirstOrDefault(f => f.Name == $"<{property.Name}>k__BackingField");
            // Only auto-properties with a setter: hand-written ones raise their changes themselves.
            if (backingField == null || property.SetMethod == null || property.SetMethod.IsStatic)
                return;

            var raise = new GenericInstanceMethod(ModuleDefinition.ImportReference(raiseAndSetIfChanged));
            raise.GenericArguments.Add(SelfReference(type));
            raise.GenericArguments.Add(property.PropertyType);

            var body = property.SetMethod.Body;
            body.Instructions.Clear();
            body.Variables.Clear();
            body.ExceptionHandlers.Clear();
            var il = body.GetILProcessor();
            il.Emit(OpCodes.Ldarg_0);
            il.Emit(OpCodes.Ldarg_0);
            il.Emit(OpCodes.Ldflda, FieldOf(type, backingField));
            il.Emit(OpCodes.Ldarg_1);
            il.Emit(OpCodes.Ldstr, property.Name);
            il.Emit(OpCodes.Call, raise);
            il.Emit(OpCodes.Pop);
            il.Emit(OpCodes.Ret);
            WriteInfo($"[Reactive] {type.FullName}.{property.Name}");
        }

        void WeaveObservableAsProperty(TypeDefinition type, PropertyDefinition property)
        {
            if (property.GetMethod == null || property.GetMethod.IsStatic)
                return;
            if (type.Fields.Any(f => f.Name == "$" + property.Name))
                return;

            var helper = ModuleDefinition.ImportReference(helperType).MakeGenericInstanceType(property.PropertyType);
            var field = new FieldDefinition("$" + property.Name, FieldAttributes.Private, helper);
            type.Fields.Add(field);
            var fieldRef = FieldOf(type, field);
            var getValue = new MethodReference("get_Value", helperType.GenericParameters[0], helper) { HasThis = true };

            var body = property.GetMethod.Body;
            body.Instructions.Clear();
            body.Variables.Clear();
            body.ExceptionHandlers.Clear();
            var result = new VariableDefinition(property.PropertyType);
            body.Variables.Add(result);
            body.InitLocals = true;
            var il = body.GetILProcessor();
            var returnDefault = il.Create(OpCodes.Ldloc, result);
            il.Emit(OpCodes.Ldarg_0);
            il.Emit(OpCodes.Ldfld, fieldRef);
            il.Emit(OpCodes.Brfalse, returnDefault);
            il.Emit(OpCodes.Ldarg_0);
            il.Emit(OpCodes.Ldfld, fieldRef);
            il.Emit(OpCodes.Callvirt, getValue);
            il.Emit(OpCodes.Ret);
            il.Append(returnDefault);
            il.Emit(OpCodes.Ret);
            WriteInfo($"[ObservableAsProperty] {type.FullName}.{property.Name}");
        }
    }
}
