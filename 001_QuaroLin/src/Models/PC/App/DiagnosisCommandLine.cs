/*
 * Maps the program's arguments to operation types. Each enum value carries its option text in a
 * StringValue attribute, and Get keeps each value whose text matches any argument once both sides
 * are lowercased.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaroLin.Models.Utilities;

namespace QuaroLin.Models.PC.App
{
    public enum CommandLineOperationType
    {
        [StringValue("/autorun")]
        Autorun,       //ログオン時の自動起動
        [StringValue("/installer")]
        FromInstaller, //インストーラーからの起動
        [StringValue("/manual")]
        ManuallySend,  //手動送信
        [StringValue("/selectlang")]
        SelectLang,    //言語選択
    }

    /// <summary>
    /// The options on the program's command line; case is ignored.
    /// </summary>
    public class DiagnosisCommandLine
    {
        /// <summary>
        /// Can be replaced. By default it holds the process arguments without the first one, which
        /// is the program path.
        /// </summary>
        public static IEnumerable<string> Arguments { get; set; } = Environment.GetCommandLineArgs().Skip(1);

        public List<CommandLineOperationType> Get()
        {
            // The result follows enum order, not argument order, and holds each type once. For
            // example, "/MANUAL /autorun /autorun" gives [Autorun, ManuallySend].
            return Enum.GetValues(typeof(CommandLineOperationType))
                .Cast<CommandLineOperationType>()
                .Where(type => Arguments.Any(arg => arg.ToLower() == type.GetStringToLower()))
                .ToList();
        }
    }
}
