Module Module1

    Sub Main()
        Console.WriteLine("Welcome to the VB sample")
        Console.WriteLine("Press any key")
        Dim empty As String = ""
        Dim title As String = Strings.Title
        Console.WriteLine(title & empty)
    End Sub

End Module
