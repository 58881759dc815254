/*
 * Fills a TextMeshPro text with random characters laid out as a grid of rows and fixed-width
 * columns, and refreshes it on a timer during play. Start finds the text component and starts a
 * coroutine that rebuilds the text every updateInterval seconds. OnDisable stops the coroutine,
 * and OnEnable restarts it if generation was active. Setters clamp their inputs, and most of them
 * rebuild the text at once. In the editor, OnValidate clamps the inspector values, and the
 * generateOnce box triggers a single rebuild.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using System.Text;

public class S_UIUtils_RandomTextGenerator : MonoBehaviour
{
    [Header("Text Settings")]
    [SerializeField] private TextMeshProUGUI textComponent;

    [SerializeField] private int numberOfColumns = 3;
    [SerializeField] private int numberOfRows = 1;
    [SerializeField] private int charsPerColumn = 8;
    [SerializeField] private float updateInterval = 0.2f;

    [Header("Spacing")]
    [SerializeField] private int spaceBetweenColumns = 1; // Número de espacios entre columnas
    [SerializeField] private string customSpaceChar = " "; // Carácter personalizado para espacios
    [SerializeField] private bool useLineBreakBetweenRows = true; // Usar salto de línea entre filas

    [Header("Character Pool")]
    [SerializeField] private bool includeNumbers = true;
    [SerializeField] private bool includeSymbols = true;
    [SerializeField] private string customSymbols = "!@#$%^&*()-_=+[]{}|;:,.<>?/";

    [Header("Editor Testing")]
    [SerializeField] private bool enableEditorPreview = false;
    [SerializeField] private bool generateOnce = false;

    private string numberChars = "0123456789";
    private StringBuilder textBuilder;
    /// <summary>
    /// isGenerating records that generation is wanted, while generatingCoroutine is cleared on stop
    /// and on disable; OnEnable uses both to decide whether to restart.
    /// </summary>
    private bool isGenerating = false;
    private Coroutine generatingCoroutine;

    private void OnValidate()
    {
        // Keeps at least one row, one column and one character per column, and no negative
        // spacing.
        numberOfColumns = Mathf.Max(1, numberOfColumns);
        numberOfRows = Mathf.Max(1, numberOfRows);
        charsPerColumn = Mathf.Max(1, charsPerColumn);
        spaceBetweenColumns = Mathf.Max(0, spaceBetweenColumns);

        if (generateOnce)
        {
            GenerateRandomText();
            // Resetting the flag makes the checkbox work as a one-shot button.
            generateOnce = false;
        }
    }

    private void Start()
    {
        if (textComponent == null)
        {
            textComponent = GetComponent<TextMeshProUGUI>();
            if (textComponent == null)
            {
                Debug.LogError("No TextMeshProUGUI component found! Please assign one in the inspector.");
                return;
            }
        }

        if (textBuilder == null)
        {
            textBuilder = new StringBuilder();
        }

        StartGeneratingText();
    }

    private void OnEnable()
    {
        // The first OnEnable runs before Start, while isGenerating is still false, so only later
        // re-enables restart the loop.
        if (isGenerating && generatingCoroutine == null && Application.isPlaying)
        {
            generatingCoroutine = StartCoroutine(GenerateRandomTextRoutine());
        }
    }

    private void OnDisable()
    {
        if (generatingCoroutine != null)
        {
            StopCoroutine(generatingCoroutine);
            generatingCoroutine = null;
        }
    }

    public void StartGeneratingText()
    {
        // Prevents a second loop from starting and keeps the loop from running outside play mode.
        if (!isGenerating && Application.isPlaying)
        {
            isGenerating = true;
            generatingCoroutine = StartCoroutine(GenerateRandomTextRoutine());
        }
    }

    public void StopGeneratingText()
    {
        if (isGenerating)
        {
            isGenerating = false;
            if (generatingCoroutine != null)
            {
                StopCoroutine(generatingCoroutine);
                generatingCoroutine = null;
            }
        }
    }

    private IEnumerator GenerateRandomTextRoutine()
    {
        while (isGenerating)
        {
            GenerateRandomText();
            // The interval is read on each pass, so a change from SetUpdateInterval takes effect
            // after the current wait ends.
            yield return new WaitForSeconds(updateInterval);
        }
    }

    /// <summary>
    /// With 1 row, 3 columns, 8 characters and 1 space, the output is 8 characters, a space, 8, a
    /// space, 8: 26 characters. Rows are joined with a newline only when useLineBreakBetweenRows is
    /// set; otherwise they run together.
    /// </summary>
    public void GenerateRandomText()
    {
        if (textComponent == null)
        {
            textComponent = GetComponent<TextMeshProUGUI>();
            if (textComponent == null)
            {
                Debug.LogError("No TextMeshProUGUI component found! Please assign one in the inspector.");
                return;
            }
        }

        if (textBuilder == null)
        {
            textBuilder = new StringBuilder();
        }
        else
        {
            // The shared builder is cleared so each call writes fresh text instead of adding to
            // the old text.
            textBuilder.Clear();
        }

        // Para cada fila
        for (int row = 0; row < numberOfRows; row++)
        {
            // Para cada columna en la fila
            for (int col = 0; col < numberOfColumns; col++)
            {
                // Generar los caracteres de esta columna
                for (int i = 0; i < charsPerColumn; i++)
                {
                    textBuilder.Append(GetRandomChar());
                }

                // Añadir espacios entre columnas (excepto después de la última)
                if (col < numberOfColumns - 1)
                {
                    // customSpaceChar is appended as a whole string, so an inspector value longer
                    // than one character widens each gap.
                    for (int s = 0; s < spaceBetweenColumns; s++)
                    {
                        textBuilder.Append(customSpaceChar);
                    }
                }
            }

            // Añadir salto de línea entre filas (excepto después de la última fila)
            if (row < numberOfRows - 1 && useLineBreakBetweenRows)
            {
                textBuilder.Append("\n");
            }
        }

        textComponent.text = textBuilder.ToString();
    }

    private char GetRandomChar()
    {
        // The pool is rebuilt for every character; with both sets included it holds the 10 digits
        // followed by the symbols.
        string pool = "";

        if (includeNumbers)
            pool += numberChars;

        if (includeSymbols)
            pool += customSymbols;

        // An empty pool, from both options being off or from empty custom symbols, falls back to
        // the digits so Range always gets a non-empty range.
        if (pool.Length == 0)
            pool = numberChars; // Fallback si no hay caracteres seleccionados

        // The integer Range excludes its maximum, so the index stays inside the pool.
        int randomIndex = UnityEngine.Random.Range(0, pool.Length);
        return pool[randomIndex];
    }

    public void SetNumberOfColumns(int columns)
    {
        numberOfColumns = Mathf.Max(1, columns);
        GenerateRandomText();
    }

    public void SetNumberOfRows(int rows)
    {
        numberOfRows = Mathf.Max(1, rows);
        GenerateRandomText();
    }

    public void SetCharsPerColumn(int chars)
    {
        charsPerColumn = Mathf.Max(1, chars);
        GenerateRandomText();
    }

    public void SetSpaceBetweenColumns(int spaces)
    {
        spaceBetweenColumns = Mathf.Max(0, spaces);
        GenerateRandomText();
    }

    public void SetCustomSpaceChar(string spaceChar)
    {
        if (!string.IsNullOrEmpty(spaceChar))
        {
            // Keeps only the first character; a null or empty value keeps the old spacer, but the
            // text is still rebuilt.
            customSpaceChar = spaceChar[0].ToString();
        }
        GenerateRandomText();
    }

    public void SetUseLineBreakBetweenRows(bool useLineBreak)
    {
        useLineBreakBetweenRows = useLineBreak;
        GenerateRandomText();
    }

    public void SetUpdateInterval(float interval)
    {
        // The 0.01-second floor stops the loop from waiting zero time; the text is not rebuilt
        // here.
        updateInterval = Mathf.Max(0.01f, interval);
    }

    public void ToggleNumbers(bool include)
    {
        // Takes effect on the next generated text, because nothing is rebuilt here.
        includeNumbers = include;
    }

    public void ToggleSymbols(bool include)
    {
        includeSymbols = include;
    }
}
