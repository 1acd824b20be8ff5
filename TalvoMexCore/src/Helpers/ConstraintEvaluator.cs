using System;
using System.Collections.Generic;
using System.Linq;
using TalvoMex.Core.Course.Contract.Dto;

namespace TalvoMex.Core.Helpers
{
    /// <summary>
    /// Extension methods that decide from the answers to other questions whether a question is
    /// shown or mandatory.
    /// </summary>
    public static class ConstraintEvaluator
    {
        /// <summary>
        /// Every visibility constraint must pass. The first failure returns false, and having no
        /// constraints means the question is visible.
        /// </summary>
        public static bool EvaluateVisiblity(this QuestionDto question, IEnumerable<QuestionDto> questions)
        {
            // Set the default resut to evaluate
            var show = true;
            if (question.Constraints == null)
                return true;
            foreach (var constraint in question.Constraints)
            {
                // Check if report field for which the visibility of fields
                // depends upon
                if (constraint.Type == QuestionConstraintType.Visibility)
                {
                    // Any exception while evaluating a constraint skips only that constraint, so
                    // the question stays visible as far as that constraint is concerned.
                    try
                    {

                        // If question depends on the option of the question
                        if (constraint.DependentOnOptionId != null)
                        {
                            // Find the option for which this question depends
                            var option = questions.SelectMany(x => x.Options).ToList().Where(x => x.Id == constraint.DependentOnOptionId).FirstOrDefault();

                            // If the option is found and is not selected
                            // do not show the question
                            if (option != null && !option.IsSelected)
                            {
                                return false;
                            }
                        }
                        else
                        {
                            // Find the field for which this visiblity is dependant upon
                            var dependentOnQuestion = questions.Where(x => x.Id == constraint.DependentOnQuestionId).FirstOrDefault();

                            // If the field is found and the value is not initiated to constraint value
                            // removed the visiblity of the field
                            if (dependentOnQuestion != null && !dependentOnQuestion.IsSelected)
                            {
                                return false;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Ignore exception
                    }
                }
            }
            return show;
        }

        /// <summary>
        /// An explicit IsMandatory wins. Otherwise the question is mandatory only when at least one
        /// mandatory constraint exists and all of them hold.
        /// </summary>
        public static bool EvaluateMandatory(this QuestionDto question, IEnumerable<QuestionDto> fields)
        {

            // If the field is already marked as mandatory return true
            if (question.IsMandatory)
                return true;

            // Initialze the result to false
            var result = false;

            if (question.Constraints == null)
                return result;

            foreach (var constraint in question.Constraints)
            {
                // Check if report field is a madatory constraint
                if (constraint.Type == QuestionConstraintType.Mandatory)
                {

                    // Setting the result before checking means a single passing constraint is
                    // enough to make the question mandatory.
                    result = true;

                    // Find the report field for which the visibility of fields
                    // depends upon
                    var dependentField = fields.Single(x => x.Id == constraint.DependentOnQuestionId);

                    // Check if the mandatory constraint fails,
                    // set the result to false
                    // No need to check further constraints
					if (!EvaluateCondition(constraint.ValueType,constraint.Operator,constraint.Value,dependentField.Value))
                    {
                        result = false;
                        break;
                    }
                }
            }

            return result;
        }

		/// <summary>
		/// value1 is the constraint value and value2 is the answer. A null or unknown value type
		/// throws ArgumentException.
		/// </summary>
		private static bool EvaluateCondition(QuestionConstraintValueType? valueType,QuestionConstraintOperator? operation, string value1,string value2)
        {

			if (valueType != null)
            {
					switch (valueType)
                    {
                        // If value type is integer
					    case QuestionConstraintValueType.Integer:
						    return ConstraintEvaluator.EvaluateOperation<int>(operation, value1,value2);

                        // If value type is double
						case QuestionConstraintValueType.Double:
						    return ConstraintEvaluator.EvaluateOperation<double>(operation, value1, value2);

                        // If value type is string
						case QuestionConstraintValueType.String:
						    return ConstraintEvaluator.EvaluateString(operation, value1, value2);
                    }
            }
            // If the values if found to invalid
            // throw exception
            throw new ArgumentException(string.Format("Invalid Report Field Constraint Value Type: {0}", valueType));
        }

	    /// <summary>
	    /// Empty or null strings become default(T), which is 0. ChangeType throws on text it cannot
	    /// parse.
	    /// </summary>
	    private static bool EvaluateOperation<T>(QuestionConstraintOperator? operation, string value1,string value2)
        {
            T number1;
            if (!string.IsNullOrEmpty(value1))
            {
				number1 = (T)Convert.ChangeType(value1, typeof(T));
            }
            else
            {
                number1 = default(T);
            }


            T number2;
			if (!string.IsNullOrEmpty(value2))
            {
				number2 = (T)Convert.ChangeType(value2, typeof(T));
            }
            else {
                number2 = default(T);
            }

            // Compare values of value1 and value2 based on operation
            var result = Comparer<T>.Default.Compare(number2, number1);
			if (operation != null)
            {
				switch (operation)
                {
					case QuestionConstraintOperator.EqualTo:
                        return result == 0;

					case QuestionConstraintOperator.GreaterThan:
                        return result > 0;

					case QuestionConstraintOperator.GreaterThanEqualTo:
                        return result >= 0;

					case QuestionConstraintOperator.LessThan:
                        return result < 0;

					case QuestionConstraintOperator.LessThanEqualTo:
                        return result <= 0;
                }
            }
            // If the operator for value types integer and double are invalid
            // throw exception
            throw new ArgumentException(string.Format("Invalid Report Field Constraint Operator: {0}", operation));
            }

		/// <summary>
		/// Null strings are treated as empty. Comparisons are ordinal and case-sensitive, and check
		/// the answer against the constraint value.
		/// </summary>
		private static bool EvaluateString(QuestionConstraintOperator? operation, string value1,string value2)
        {
            if (value1 == null)
                value1 = string.Empty;

            if (value2 == null)
                value2 = string.Empty;

            // Evaluate result based on operation
			if (operation != null)
            {
				switch (operation)
                {
					case QuestionConstraintOperator.IsEmpty:
                        return string.IsNullOrEmpty(value2);

					case QuestionConstraintOperator.Contains:
                        // With an empty constraint value, Contains, StartsWith and EndsWith are
                        // all true.
                        return value2.Contains(value1);

					case QuestionConstraintOperator.EndsWith:
                        return value2.EndsWith(value1);

					case QuestionConstraintOperator.EqualTo:
                        return value2.Equals(value1);

					case QuestionConstraintOperator.StartsWith:
                        return value2.StartsWith(value1);

					case QuestionConstraintOperator.IsNotEmpty:
                        return !string.IsNullOrEmpty(value2);
                }
            }
            // If the operator for value type string is invalid
            // throw exception
            throw new ArgumentException(string.Format("Invalid Report Field Constraint Operator: {0}", operation));
        }
    }
}
