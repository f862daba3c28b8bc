Imports System

Module Module1

    Sub Main(ByVal args As String())
        Console.WriteLine("Welcome to the VB sample")
        Console.WriteLine("Press any key")
        Dim empty As String = ""
        Dim lineBreak As String = "
"
        Dim title As String = Strings.Title
        If args.Length > 2 Then Throw New ArgumentException("Too many arguments", "args")
        Console.WriteLine(title & empty & lineBreak)
    End Sub

End Module
