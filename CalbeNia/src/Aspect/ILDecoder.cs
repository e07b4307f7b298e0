/*
 * Walks the IL of one method as a sequence of instructions. A static table, built once from the
 * public static fields of OpCodes, maps opcode values to OpCode. Each decoder holds the method's
 * IL bytes and a read position, and NextInstruction decodes the opcode and operand at that
 * position, then moves past them. Only method tokens are resolved, against the method's module;
 * other operands keep their raw number. There is no way to rewind, so a second pass needs a new
 * decoder.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Reflection.Emit;

namespace CalbeNia.Aspect.Decoder
{
    /// <summary>
    /// The operand of an instruction: its raw value (a number or a metadata token).
    /// </summary>
    public class ILOperandValue
    {
        public long Raw { get; set; }
    }

    /// <summary>
    /// The operand of a call, callvirt, newobj, ldftn or ldvirtftn instruction.
    /// </summary>
    public class ILOperandValueMethod : ILOperandValue
    {
        public MethodBase Method { get; set; }
    }

    public class ILInstruction
    {
        public int Offset { get; set; }
        public OpCode OpCode { get; set; }
        public ILOperandValue Operand { get; set; }
    }

    /// <summary>
    /// Reads the IL body of a method one instruction at a time.
    /// </summary>
    public class ILDecoder
    {
        private static Dictionary<short, OpCode> opCodes = new Dictionary<short, OpCode>();

        /// <summary>
        /// The table is keyed by OpCode.Value, which is negative as a short for two-byte opcodes.
        /// </summary>
        static ILDecoder()
        {
            foreach (FieldInfo field in typeof(OpCodes).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                OpCode code = (OpCode)field.GetValue(null);
                opCodes[code.Value] = code;
            }
        }

        private MethodBase method;
        private byte[] il;
        private int position;

        public ILDecoder(MethodBase method)
        {
            this.method = method;
            // The method must have an IL body; its bytes are read once, here.
            this.il = method.GetMethodBody().GetILAsByteArray();
        }

        /// <summary>
        /// The next instruction, or null at the end of the body.
        /// </summary>
        public ILInstruction NextInstruction()
        {
            if (position >= il.Length)
                return null;

            var instruction = new ILInstruction { Offset = position };
            short value = il[position++];
            // 0xFE starts a two-byte opcode: the bytes FE 01 become (short)0xFE01, the same value
            // that OpCodes.Ceq.Value holds.
            if (value == 0xFE)
                value = (short)(0xFE00 | il[position++]);
            instruction.OpCode = opCodes[value];

            switch (instruction.OpCode.OperandType)
            {
                case OperandType.InlineNone:
                    break;
                case OperandType.ShortInlineBrTarget:
                case OperandType.ShortInlineI:
                case OperandType.ShortInlineVar:
                    // One-byte operands are read as signed, so 0xFF gives -1.
                    instruction.Operand = new ILOperandValue { Raw = (sbyte)il[position] };
                    position += 1;
                    break;
                case OperandType.InlineVar:
                    instruction.Operand = new ILOperandValue { Raw = BitConverter.ToInt16(il, position) };
                    position += 2;
                    break;
                case OperandType.InlineI8:
                case OperandType.InlineR:
                    instruction.Operand = new ILOperandValue { Raw = BitConverter.ToInt64(il, position) };
                    position += 8;
                    break;
                case OperandType.InlineSwitch:
                    int count = BitConverter.ToInt32(il, position);
                    instruction.Operand = new ILOperandValue { Raw = count };
                    // A switch has a 4-byte count followed by one 4-byte target per case. Only the
                    // count is kept, and a count of 3 skips 4 + 12 = 16 bytes.
                    position += 4 + 4 * count;
                    break;
                case OperandType.InlineMethod:
                    int token = BitConverter.ToInt32(il, position);
                    position += 4;
                    instruction.Operand = new ILOperandValueMethod { Raw = token, Method = ResolveMethod(token) };
                    break;
                default:
                    // The remaining operand types take 4 bytes each: tokens, 32-bit integers, long
                    // branch offsets and 32-bit floats.
                    instruction.Operand = new ILOperandValue { Raw = BitConverter.ToInt32(il, position) };
                    position += 4;
                    break;
            }

            return instruction;
        }

        private MethodBase ResolveMethod(int token)
        {
            // A generic declaring type or generic method passes its arguments, so that tokens
            // referring to generic parameters can resolve; otherwise null is passed.
            Type[] typeArguments = method.DeclaringType != null && method.DeclaringType.IsGenericType ? method.DeclaringType.GetGenericArguments() : null;
            Type[] methodArguments = method.IsGenericMethod ? method.GetGenericArguments() : null;
            return method.Module.ResolveMethod(token, typeArguments, methodArguments);
        }
    }
}
