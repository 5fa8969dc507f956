/*
 * Validates the activity-pattern inputs on one tab and returns a warning or error for a single
 * named property, so the UI can mark that field. ValidationErrorMessage reads this view model's
 * string and item properties for up to eight people. It also reads the two bathrooms' morning and
 * evening activity end times, the shower interval, the visit and sink-use limits, and the
 * away-from-home window. Simple format rules are checked inline, while cross-field timing rules
 * are handed to TimeValidationChecks along with the custom settings and scenario services. Each
 * block is keyed on the property name, so a call checks only the rules attached to that field,
 * though many of those rules read neighbouring fields too.
 */
using Business.Calculators;
using Business.Services;
using Core;
using ModalDialog;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;

namespace Interface.ViewModels {
    public partial class ActivityPatternsTabViewModel : TabViewModelBase, IDataErrorInfo {
		/// <summary>
		/// Builds the result in one nullable variable that every matching block overwrites, so if
		/// two blocks match the same property the later one wins. A null return means the field has
		/// no problem. Empty required input gives a Warning with no Message, while text that is
		/// present but rejected gives an Error carrying a Message, so missing input and wrong input
		/// can be told apart. Every block first compares propertyName, so block order only matters
		/// where two blocks test the same name.
		/// </summary>
		public override ValidationResultTypeAndMessage? ValidationErrorMessage(string propertyName) {
			// Stays null unless some block below matches propertyName and finds a problem.
			ValidationResultTypeAndMessage? validationResultTypeAndMessage = null;
			// First series: a person with nothing entered for either session gets an Error. It is
			// reported only against that person's morning activity type field, so each person
			// shows the message in one place rather than on all eight inputs.
			if (propertyName == "Person1MorningActivityTypeAndCompartmentItem") {
				// People beyond NumberOfPersons are skipped, so with NumberOfPersons at 0 Person1
				// never gets this error, however empty its fields are.
				if (NumberOfPersons >= 1) {
					// The error needs all eight inputs blank: both activity items without a Value,
					// both durations and both bathroom times null or empty, and both helper items
					// with no People. Filling any single one of them, even only the evening
					// bathroom time, means this block reports nothing.
					if (Person1MorningActivityTypeAndCompartmentItem?.Value == null && string.IsNullOrEmpty(Person1MorningActivityDuration) && string.IsNullOrEmpty(Person1MorningTimeInBathroomAfterActivity) && Person1MorningPersonHelpingWithBathItem?.People == null && Person1EveningActivityTypeAndCompartmentItem?.Value == null && string.IsNullOrEmpty(Person1EveningActivityDuration) && string.IsNullOrEmpty(Person1EveningTimeInBathroomAfterActivity) && Person1EveningPersonHelpingWithBathItem?.People == null) {
						// Every person gets the same message text; the field it is attached to is
						// what identifies the person.
						validationResultTypeAndMessage = new ValidationResultTypeAndMessage() {
							ValidationResultType = ValidationResultType.Error,
							Message = "Please choose either a morning or evening activity for this person.",
						};
					}
				}
			}
			else if (propertyName == "Person2MorningActivityTypeAndCompartmentItem") {
				// With NumberOfPersons at 1, Person2's blank fields produce nothing here, so rows
				// for people outside the household never yield a result.
				if (NumberOfPersons >= 2) {
					if (Person2MorningActivityTypeAndCompartmentItem?.Value == null && string.IsNullOrEmpty(Person2MorningActivityDuration) && string.IsNullOrEmpty(Person2MorningTimeInBathroomAfterActivity) && Person2MorningPersonHelpingWithBathItem?.People == null && Person2EveningActivityTypeAndCompartmentItem?.Value == null && string.IsNullOrEmpty(Person2EveningActivityDuration) && string.IsNullOrEmpty(Person2EveningTimeInBathroomAfterActivity) && Person2EveningPersonHelpingWithBathItem?.People == null) {
						validationResultTypeAndMessage = new ValidationResultTypeAndMessage() {
							ValidationResultType = ValidationResultType.Error,
							Message = "Please choose either a morning or evening activity for this person.",
						};
					}
				}
			}
			else if (propertyName == "Person3MorningActivityTypeAndCompartmentItem") {
				// Person3 is required once NumberOfPersons reaches 3; a household of 2 leaves it
				// unchecked.
				if (NumberOfPersons >= 3) {
					if (Person3MorningActivityTypeAndCompartmentItem?.Value == null && string.IsNullOrEmpty(Person3MorningActivityDuration) && string.IsNullOrEmpty(Person3MorningTimeInBathroomAfterActivity) && Person3MorningPersonHelpingWithBathItem?.People == null && Person3EveningActivityTypeAndCompartmentItem?.Value == null && string.IsNullOrEmpty(Person3EveningActivityDuration) && string.IsNullOrEmpty(Person3EveningTimeInBathroomAfterActivity) && Person3EveningPersonHelpingWithBathItem?.People == null) {
						validationResultTypeAndMessage = new ValidationResultTypeAndMessage() {
							ValidationResultType = ValidationResultType.Error,
							Message = "Please choose either a morning or evening activity for this person.",
						};
					}
				}
			}
			else if (propertyName == "Person4MorningActivityTypeAndCompartmentItem") {
				// Person4 follows the same blank test from NumberOfPersons 4 upward; the nesting
				// adds no rule beyond the Person1 case.
				if (NumberOfPersons >= 4) {
					if (Person4MorningActivityTypeAndCompartmentItem?.Value == null && string.IsNullOrEmpty(Person4MorningActivityDuration) && string.IsNullOrEmpty(Person4MorningTimeInBathroomAfterActivity) && Person4MorningPersonHelpingWithBathItem?.People == null && Person4EveningActivityTypeAndCompartmentItem?.Value == null && string.IsNullOrEmpty(Person4EveningActivityDuration) && string.IsNullOrEmpty(Person4EveningTimeInBathroomAfterActivity) && Person4EveningPersonHelpingWithBathItem?.People == null) {
						validationResultTypeAndMessage = new ValidationResultTypeAndMessage() {
							ValidationResultType = ValidationResultType.Error,
							Message = "Please choose either a morning or evening activity for this person.",
						};
					}
				}
			}
			else if (propertyName == "Person5MorningActivityTypeAndCompartmentItem") {
				// Person5 is blank-checked from NumberOfPersons 5, over the same eight morning and
				// evening inputs as Person1.
				if (NumberOfPersons >= 5) {
					if (Person5MorningActivityTypeAndCompartmentItem?.Value == null && string.IsNullOrEmpty(Person5MorningActivityDuration) && string.IsNullOrEmpty(Person5MorningTimeInBathroomAfterActivity) && Person5MorningPersonHelpingWithBathItem?.People == null && Person5EveningActivityTypeAndCompartmentItem?.Value == null && string.IsNullOrEmpty(Person5EveningActivityDuration) && string.IsNullOrEmpty(Person5EveningTimeInBathroomAfterActivity) && Person5EveningPersonHelpingWithBathItem?.People == null) {
						validationResultTypeAndMessage = new ValidationResultTypeAndMessage() {
							ValidationResultType = ValidationResultType.Error,
							Message = "Please choose either a morning or evening activity for this person.",
						};
					}
				}
			}
			else if (propertyName == "Person6MorningActivityTypeAndCompartmentItem") {
				// Person6 is blank-checked from NumberOfPersons 6.
				if (NumberOfPersons >= 6) {
					if (Person6MorningActivityTypeAndCompartmentItem?.Value == null && string.IsNullOrEmpty(Person6MorningActivityDuration) && string.IsNullOrEmpty(Person6MorningTimeInBathroomAfterActivity) && Person6MorningPersonHelpingWithBathItem?.People == null && Person6EveningActivityTypeAndCompartmentItem?.Value == null && string.IsNullOrEmpty(Person6EveningActivityDuration) && string.IsNullOrEmpty(Person6EveningTimeInBathroomAfterActivity) && Person6EveningPersonHelpingWithBathItem?.People == null) {
						validationResultTypeAndMessage = new ValidationResultTypeAndMessage() {
							ValidationResultType = ValidationResultType.Error,
							Message = "Please choose either a morning or evening activity for this person.",
						};
					}
				}
			}
			else if (propertyName == "Person7MorningActivityTypeAndCompartmentItem") {
				// Person7 is blank-checked from NumberOfPersons 7. The property-name string
				// literal has to match the bound property exactly, otherwise this check never
				// fires for that field.
				if (NumberOfPersons >= 7) {
					if (Person7MorningActivityTypeAndCompartmentItem?.Value == null && string.IsNullOrEmpty(Person7MorningActivityDuration) && string.IsNullOrEmpty(Person7MorningTimeInBathroomAfterActivity) && Person7MorningPersonHelpingWithBathItem?.People == null && Person7EveningActivityTypeAndCompartmentItem?.Value == null && string.IsNullOrEmpty(Person7EveningActivityDuration) && string.IsNullOrEmpty(Person7EveningTimeInBathroomAfterActivity) && Person7EveningPersonHelpingWithBathItem?.People == null) {
						validationResultTypeAndMessage = new ValidationResultTypeAndMessage() {
							ValidationResultType = ValidationResultType.Error,
							Message = "Please choose either a morning or evening activity for this person.",
						};
					}
				}
			}
			else if (propertyName == "Person8MorningActivityTypeAndCompartmentItem" && NumberOfPersons >= 8 && Person8MorningActivityTypeAndCompartmentItem?.Value == null && string.IsNullOrEmpty(Person8MorningActivityDuration) && string.IsNullOrEmpty(Person8MorningTimeInBathroomAfterActivity) && Person8MorningPersonHelpingWithBathItem?.People == null && Person8EveningActivityTypeAndCompartmentItem?.Value == null && string.IsNullOrEmpty(Person8EveningActivityDuration) && string.IsNullOrEmpty(Person8EveningTimeInBathroomAfterActivity) && Person8EveningPersonHelpingWithBathItem?.People == null) {
				validationResultTypeAndMessage = new ValidationResultTypeAndMessage() {
					ValidationResultType = ValidationResultType.Error,
					Message = "Please choose either a morning or evening activity for this person.",
				};
			}
			// Second series: once any of a session's four inputs is filled (type, duration,
			// bathroom time or helper), the session counts as started, and its type, duration and
			// bathroom time are checked field by field. Person1's sessions are checked here
			// whatever NumberOfPersons is, unlike Persons 2 to 8 below.
			if (Person1MorningActivityTypeAndCompartmentItem?.Value != null || !string.IsNullOrEmpty(Person1MorningActivityDuration) || !string.IsNullOrEmpty(Person1MorningTimeInBathroomAfterActivity) || Person1MorningPersonHelpingWithBathItem?.People != null) {
				// A started session with no activity type gets a Warning on the type field. This
				// cannot clash with the first series on the same property: that Error needs every
				// field blank, while this branch needs some morning field filled.
				if (propertyName == "Person1MorningActivityTypeAndCompartmentItem" && Person1MorningActivityTypeAndCompartmentItem?.Value == null) {
					validationResultTypeAndMessage = new ValidationResultTypeAndMessage() {
						ValidationResultType = ValidationResultType.Warning,
					};
				}
				else if (propertyName == "Person1MorningActivityDuration" && Person1MorningActivityTypeAndCompartmentItem?.Value != null && (string.IsNullOrEmpty(Person1MorningActivityDuration) || !int.TryParse(Person1MorningActivityDuration, out var _) || !Person1MorningActivityDuration.IsAboveLowerBound(0.0, false))) {
					// Duration is judged only once a type is chosen, so a duration typed before
					// the type produces nothing here. A blank duration gives a Warning. Text that
					// fails int.TryParse, such as 1.5 or abc, or that IsAboveLowerBound(0.0,
					// false) rejects, gives the Error, whose message states the rule as an integer
					// greater than 0.
					validationResultTypeAndMessage = ((!string.IsNullOrEmpty(Person1MorningActivityDuration)) ? new ValidationResultTypeAndMessage() {
						ValidationResultType = ValidationResultType.Error,
						Message = "Please enter a valid activity duration" + Environment.NewLine + "(integer > 0).",
					} : new ValidationResultTypeAndMessage() {
						ValidationResultType = ValidationResultType.Warning,
					});
				}
				else if (propertyName == "Person1MorningTimeInBathroomAfterActivity" && Person1MorningActivityTypeAndCompartmentItem?.Value != null && !string.IsNullOrEmpty(Person1MorningActivityDuration) && (string.IsNullOrEmpty(Person1MorningTimeInBathroomAfterActivity) || !int.TryParse(Person1MorningTimeInBathroomAfterActivity, out var _) || !Person1MorningTimeInBathroomAfterActivity.IsAboveLowerBound(0.0, false))) {
					// Bathroom time waits for both a chosen type and a non-empty duration, so it
					// stays unmarked until those are entered; the duration only has to be
					// non-empty here, not valid. The same split applies: a blank value is a
					// Warning, and rejected text is an Error with its own message.
					validationResultTypeAndMessage = ((!string.IsNullOrEmpty(Person1MorningTimeInBathroomAfterActivity)) ? new ValidationResultTypeAndMessage() {
						ValidationResultType = ValidationResultType.Error,
						Message = "Please enter a valid time in bathroom after activity" + Environment.NewLine + "(integer > 0).",
					} : new ValidationResultTypeAndMessage() {
						ValidationResultType = ValidationResultType.Warning,
					});
				}
			}
			// Person1's evening session is judged independently of the morning one. A complete
			// morning does not excuse a half-filled evening, and an untouched evening is never
			// flagged by this series.
			if (Person1EveningActivityTypeAndCompartmentItem?.Value != null || !string.IsNullOrEmpty(Person1EveningActivityDuration) || !string.IsNullOrEmpty(Person1EveningTimeInBathroomAfterActivity) || Person1EveningPersonHelpingWithBathItem?.People != null) {
				// An evening session started through its duration, bathroom time or helper, but
				// with no type chosen, is marked on the type field only.
				if (propertyName == "Person1EveningActivityTypeAndCompartmentItem" && Person1EveningActivityTypeAndCompartmentItem?.Value == null) {
					validationResultTypeAndMessage = new ValidationResultTypeAndMessage() {
						ValidationResultType = ValidationResultType.Warning,
					};
				}
				else if (propertyName == "Person1EveningActivityDuration" && Person1EveningActivityTypeAndCompartmentItem?.Value != null && (string.IsNullOrEmpty(Person1EveningActivityDuration) || !int.TryParse(Person1EveningActivityDuration, out var _) || !Person1EveningActivityDuration.IsAboveLowerBound(0.0, false))) {
					// Example: with a type chosen, "20" passes int.TryParse and moves on to
					// IsAboveLowerBound, "" gives the Warning, and "twenty" fails the parse and
					// gives the Error with the duration message.
					validationResultTypeAndMessage = ((!string.IsNullOrEmpty(Person1EveningActivityDuration)) ? new ValidationResultTypeAndMessage() {
						ValidationResultType = ValidationResultType.Error,
						Message = "Please enter a valid activity duration" + Environment.NewLine + "(integer > 0).",
					} : new ValidationResultTypeAndMessage() {
						ValidationResultType = ValidationResultType.Warning,
					});
				}
				else if (propertyName == "Person1EveningTimeInBathroomAfterActivity" && Person1EveningActivityTypeAndCompartmentItem?.Value != null && !string.IsNullOrEmpty(Person1EveningActivityDuration) && (string.IsNullOrEmpty(Person1EveningTimeInBathroomAfterActivity) || !int.TryParse(Person1EveningTimeInBathroomAfterActivity, out var _) || !Person1EveningTimeInBathroomAfterActivity.IsAboveLowerBound(0.0, false))) {
					// Example: with the evening type chosen but no duration, a bathroom time of
					// abc is not checked at all; once any duration text is entered, abc fails
					// int.TryParse and becomes an Error.
					validationResultTypeAndMessage = ((!string.IsNullOrEmpty(Person1EveningTimeInBathroomAfterActivity)) ? new ValidationResultTypeAndMessage() {
						ValidationResultType = ValidationResultType.Error,
						Message = "Please enter a valid time in bathroom after activity" + Environment.NewLine + "(integer > 0).",
					} : new ValidationResultTypeAndMessage() {
						ValidationResultType = ValidationResultType.Warning,
					});
				}
			}
			// Persons 2 to 8 sit behind NumberOfPersons gates, so their session checks do not run
			// when the household is smaller, and whatever their fields still hold is not examined.
			if (NumberOfPersons >= 2) {
				// Uses the same session-start test as Person1: any one of the four morning inputs,
				// even a chosen helper alone, puts the whole morning session under the checks
				// below.
				if (Person2MorningActivityTypeAndCompartmentItem?.Value != null || !string.IsNullOrEmpty(Person2MorningActivityDuration) || !string.IsNullOrEmpty(Person2MorningTimeInBathroomAfterActivity) || Person2MorningPersonHelpingWithBathItem?.People != null) {
					if (propertyName == "Person2MorningActivityTypeAndCompartmentItem" && Person2MorningActivityTypeAndCompartmentItem?.Value == null) {
						validationResultTypeAndMessage = new ValidationResultTypeAndMessage() {
							ValidationResultType = ValidationResultType.Warning,
						};
					}
					else if (propertyName == "Person2MorningActivityDuration" && Person2MorningActivityTypeAndCompartmentItem?.Value != null && (string.IsNullOrEmpty(Person2MorningActivityDuration) || !int.TryParse(Person2MorningActivityDuration, out var _) || !Person2MorningActivityDuration.IsAboveLowerBound(0.0, false))) {
						// The rules and error text match Person1's and only the property names
						// differ. A renamed property must therefore be mirrored in its string
						// literal here, or the branch stops matching.
						validationResultTypeAndMessage = ((!string.IsNullOrEmpty(Person2MorningActivityDuration)) ? new ValidationResultTypeAndMessage() {
							ValidationResultType = ValidationResultType.Error,
							Message = "Please enter a valid activity duration" + Environment.NewLine + "(integer > 0).",
						} : new ValidationResultTypeAndMessage() {
							ValidationResultType = ValidationResultType.Warning,
						});
					}
					else if (propertyName == "Person2MorningTimeInBathroomAfterActivity" && Person2MorningActivityTypeAndCompartmentItem?.Value != null && !string.IsNullOrEmpty(Person2MorningActivityDuration) && (string.IsNullOrEmpty(Person2MorningTimeInBathroomAfterActivity) || !int.TryParse(Person2MorningTimeInBathroomAfterActivity, out var _) || !Person2MorningTimeInBathroomAfterActivity.IsAboveLowerBound(0.0, false))) {
						validationResultTypeAndMessage = ((!string.IsNullOrEmpty(Person2MorningTimeInBathroomAfterActivity)) ? new ValidationResultTypeAndMessage() {
							ValidationResultType = ValidationResultType.Error,
							Message = "Please enter a valid time in bathroom after activity" + Environment.NewLine + "(integer > 0).",
						} : new ValidationResultTypeAndMessage() {
							ValidationResultType = ValidationResultType.Warning,
						});
					}
				}
				// Person2's evening mirrors the morning block above. The two sessions never
				// compete for one result, because every inner branch tests a different property
				// name.
				if (Person2EveningActivityTypeAndCompartmentItem?.Value != null || !string.IsNullOrEmpty(Person2EveningActivityDuration) || !string.IsNullOrEmpty(Person2EveningTimeInBathroomAfterActivity) || Person2EveningPersonHelpingWithBathItem?.People != null) {
					if (propertyName == "Person2EveningActivityTypeAndCompartmentItem" && Person2EveningActivityTypeAndCompartmentItem?.Value == null) {
						validationResultTypeAndMessage = new ValidationResultTypeAndMessage() {
							ValidationResultType = ValidationResultType.Warning,
						};
					}
					else if (propertyName == "Person2EveningActivityDuration" && Person2EveningActivityTypeAndCompartmentItem?.Value != null && (string.IsNullOrEmpty(Person2EveningActivityDuration) || !int.TryParse(Person2EveningActivityDuration, out var _) || !Person2EveningActivityDuration.IsAboveLowerBound(0.0, false))) {
						validationResultTypeAndMessage = ((!string.IsNullOrEmpty(Person2EveningActivityDuration)) ? new ValidationResultTypeAndMessage() {
							ValidationResultType = ValidationResultType.Error,
							Message = "Please enter a valid activity duration" + Environment.NewLine + "(integer > 0).",
						} : new ValidationResultTypeAndMessage() {
							ValidationResultType = ValidationResultType.Warning,
						});
					}
					else if (propertyName == "Person2EveningTimeInBathroomAfterActivity" && Person2EveningActivityTypeAndCompartmentItem?.Value != null && !string.IsNullOrEmpty(Person2EveningActivityDuration) && (string.IsNullOrEmpty(Person2EveningTimeInBathroomAfterActivity) || !int.TryParse(Person2EveningTimeInBathroomAfterActivity, out var _) || !Person2EveningTimeInBathroomAfterActivity.IsAboveLowerBound(0.0, false))) {
						validationResultTypeAndMessage = ((!string.IsNullOrEmpty(Person2EveningTimeInBathroomAfterActivity)) ? new ValidationResultTypeAndMessage() {
							ValidationResultType = ValidationResultType.Error,
							Message = "Please enter a valid time in bathroom after activity" + Environment.NewLine + "(integer > 0).",
						} : new ValidationResultTypeAndMessage() {
							ValidationResultType = ValidationResultType.Warning,
						});
					}
				}
			}
			// Person3 checks run from NumberOfPersons 3 upward. With NumberOfPersons at 2, a call
			// for Person3's duration property matches no block and returns null.
			if (NumberOfPersons >= 3) {
				if (Person3MorningActivityTypeAndCompartmentItem?.Value != null || !string.IsNullOrEmpty(Person3MorningActivityDuration) || !string.IsNullOrEmpty(Person3MorningTimeInBathroomAfterActivity) || Person3MorningPersonHelpingWithBathItem?.People != null) {
					if (propertyName == "Person3MorningActivityTypeAndCompartmentItem" && Person3MorningActivityTypeAndCompartmentItem?.Value == null) {
						validationResultTypeAndMessage = new ValidationResultTypeAndMessage() {
							ValidationResultType = ValidationResultType.Warning,
						};
					}
					else if (propertyName == "Person3MorningActivityDuration" && Person3MorningActivityTypeAndCompartmentItem?.Value != null && (string.IsNullOrEmpty(Person3MorningActivityDuration) || !int.TryParse(Person3MorningActivityDuration, out var _) || !Person3MorningActivityDuration.IsAboveLowerBound(0.0, false))) {
						validationResultTypeAndMessage = ((!string.IsNullOrEmpty(Person3MorningActivityDuration)) ? new ValidationResultTypeAndMessage() {
							ValidationResultType = ValidationResultType.Error,
							Message = "Please enter a valid activity duration" + Environment.NewLine + "(integer > 0).",
						} : new ValidationResultTypeAndMessage() {
							ValidationResultType = ValidationResultType.Warning,
						});
					}
					else if (propertyName == "Person3MorningTimeInBathroomAfterActivity" && Person3MorningActivityTypeAndCompartmentItem?.Value != null && !string.IsNullOrEmpty(Person3MorningActivityDuration) && (string.IsNullOrEmpty(Person3MorningTimeInBathroomAfterActivity) || !int.TryParse(Person3MorningTimeInBathroomAfterActivity, out var _) || !Person3MorningTimeInBathroomAfterActivity.IsAboveLowerBound(0.0, false))) {
						validationResultTypeAndMessage = ((!string.IsNullOrEmpty(Person3MorningTimeInBathroomAfterActivity)) ? new ValidationResultTypeAndMessage() {
							ValidationResultType = ValidationResultType.Error,
							Message = "Please enter a valid time in bathroom after activity" + Environment.NewLine + "(integer > 0).",
						} : new ValidationResultTypeAndMessage() {
							ValidationResultType = ValidationResultType.Warning,
						});
					}
				}
				// For Person3's evening, a helper item with People set is enough to start the
				// session even when type, duration and bathroom time are blank. That case yields
				// the type Warning.
				if (Person3EveningActivityTypeAndCompartmentItem?.Value != null || !string.IsNullOrEmpty(Person3EveningActivityDuration) || !string.IsNullOrEmpty(Person3EveningTimeInBathroomAfterActivity) || Person3EveningPersonHelpingWithBathItem?.People != null) {
					if (propertyName == "Person3EveningActivityTypeAndCompartmentItem" && Person3EveningActivityTypeAndCompartmentItem?.Value == null) {
						validationResultTypeAndMessage = new ValidationResultTypeAndMessage() {
							ValidationResultType = ValidationResultType.Warning,
						};
					}
					else if (propertyName == "Person3EveningActivityDuration" && Person3EveningActivityTypeAndCompartmentItem?.Value != null && (string.IsNullOrEmpty(Person3EveningActivityDuration) || !int.TryParse(Person3EveningActivityDuration, out var _) || !Person3EveningActivityDuration.IsAboveLowerBound(0.0, false))) {
						validationResultTypeAndMessage = ((!string.IsNullOrEmpty(Person3EveningActivityDuration)) ? new ValidationResultTypeAndMessage() {
							ValidationResultType = ValidationResultType.Error,
							Message = "Please enter a valid activity duration" + Environment.NewLine + "(integer > 0).",
						} : new ValidationResultTypeAndMessage() {
							ValidationResultType = ValidationResultType.Warning,
						});
					}
					else if (propertyName == "Person3EveningTimeInBathroomAfterActivity" && Person3EveningActivityTypeAndCompartmentItem?.Value != null && !string.IsNullOrEmpty(Person3EveningActivityDuration) && (string.IsNullOrEmpty(Person3EveningTimeInBathroomAfterActivity) || !int.TryParse(Person3EveningTimeInBathroomAfterActivity, out var _) || !Person3EveningTimeInBathroomAfterActivity.IsAboveLowerBound(0.0, false))) {
						validationResultTypeAndMessage = ((!string.IsNullOrEmpty(Person3EveningTimeInBathroomAfterActivity)) ? new ValidationResultTypeAndMessage() {
							ValidationResultType = ValidationResultType.Error,
							Message = "Please enter a valid time in bathroom after activity" + Environment.NewLine + "(integer > 0).",
						} : new ValidationResultTypeAndMessage() {
							ValidationResultType = ValidationResultType.Warning,
						});
					}
				}
			}
			// Person4 checks run from NumberOfPersons 4. Example: with NumberOfPersons at 4, a
			// Person4 morning duration of "10" and no type gives a Warning on the morning type
			// field and nothing on the duration field, because duration is judged only once a type
			// exists.
			if (NumberOfPersons >= 4) {
				if (Person4MorningActivityTypeAndCompartmentItem?.Value != null || !string.IsNullOrEmpty(Person4MorningActivityDuration) || !string.IsNullOrEmpty(Person4MorningTimeInBathroomAfterActivity) || Person4MorningPersonHelpingWithBathItem?.People != null) {
					if (propertyName == "Person4MorningActivityTypeAndCompartmentItem" && Person4MorningActivityTypeAndCompartmentItem?.Value == null) {
						validationResultTypeAndMessage = new ValidationResultTypeAndMessage() {
							ValidationResultType = ValidationResultType.Warning,
						};
					}
					else if (propertyName == "Person4MorningActivityDuration" && Person4MorningActivityTypeAndCompartmentItem?.Value != null && (string.IsNullOrEmpty(Person4MorningActivityDuration) || !int.TryParse(Person4MorningActivityDuration, out var _) || !Person4MorningActivityDuration.IsAboveLowerBound(0.0, false))) {
						validationResultTypeAndMessage = ((!string.IsNullOrEmpty(Person4MorningActivityDuration)) ? new ValidationResultTypeAndMessage() {
							ValidationResultType = ValidationResultType.Error,
							Message = "Please enter a valid activity duration" + Environment.NewLine + "(integer > 0).",
						} : new ValidationResultTypeAndMessage() {
							ValidationResultType = ValidationResultType.Warning,
						});
					}
					else if (propertyName == "Person4MorningTimeInBathroomAfterActivity" && Person4MorningActivityTypeAndCompartmentItem?.Value != null && !string.IsNullOrEmpty(Person4MorningActivityDuration) && (string.IsNullOrEmpty(Person4MorningTimeInBathroomAfterActivity) || !int.TryParse(Person4MorningTimeInBathroomAfterActivity, out var _) || !Person4MorningTimeInBathroomAfterActivity.IsAboveLowerBound(0.0, false))) {
						validationResultTypeAndMessage = ((!string.IsNullOrEmpty(Person4MorningTimeInBathroomAfterActivity)) ? new ValidationResultTypeAndMessage() {
							ValidationResultType = ValidationResultType.Error,
							Message = "Please enter a valid time in bathroom after activity" + Environment.NewLine + "(integer > 0).",
						} : new ValidationResultTypeAndMessage() {
							ValidationResultType = ValidationResultType.Warning,
						});
					}
				}
				// Person4's evening uses the same three rules as the morning, applied to the
				// evening properties.
				if (Person4EveningActivityTypeAndCompartmentItem?.Value != null || !string.IsNullOrEmpty(Person4EveningActivityDuration) || !string.IsNullOrEmpty(Person4EveningTimeInBathroomAfterActivity) || Person4EveningPersonHelpingWithBathItem?.People != null) {
					if (propertyName == "Person4EveningActivityTypeAndCompartmentItem" && Person4EveningActivityTypeAndCompartmentItem?.Value == null) {
						validationResultTypeAndMessage = new ValidationResultTypeAndMessage() {
							ValidationResultType = ValidationResultType.Warning,
						};
					}
					else if (propertyName == "Person4EveningActivityDuration" && Person4EveningActivityTypeAndCompartmentItem?.Value != null && (string.IsNullOrEmpty(Person4EveningActivityDuration) || !int.TryParse(Person4EveningActivityDuration, out var _) || !Person4EveningActivityDuration.IsAboveLowerBound(0.0, false))) {
						validationResultTypeAndMessage = ((!string.IsNullOrEmpty(Person4EveningActivityDuration)) ? new ValidationResultTypeAndMessage() {
							ValidationResultType = ValidationResultType.Error,
							Message = "Please enter a valid activity duration" + Environment.NewLine + "(integer > 0).",
						} : new ValidationResultTypeAndMessage() {
							ValidationResultType = ValidationResultType.Warning,
						});
					}
					else if (propertyName == "Person4EveningTimeInBathroomAfterActivity" && Person4EveningActivityTypeAndCompartmentItem?.Value != null && !string.IsNullOrEmpty(Person4EveningActivityDuration) && (string.IsNullOrEmpty(Person4EveningTimeInBathroomAfterActivity) || !int.TryParse(Person4EveningTimeInBathroomAfterActivity, out var _) || !Person4EveningTimeInBathroomAfterActivity.IsAboveLowerBound(0.0, false))) {
						validationResultTypeAndMessage = ((!string.IsNullOrEmpty(Person4EveningTimeInBathroomAfterActivity)) ? new ValidationResultTypeAndMessage() {
							ValidationResultType = ValidationResultType.Error,
							Message = "Please enter a valid time in bathroom after activity" + Environment.NewLine + "(integer > 0).",
						} : new ValidationResultTypeAndMessage() {
							ValidationResultType = ValidationResultType.Warning,
						});
					}
				}
			}
			// Person5 checks run from NumberOfPersons 5. A duration of x is an Error on the
			// duration field, while the bathroom time field is still checked on its own, since it
			// needs the duration only to be non-empty.
			if (NumberOfPersons >= 5) {
				if (Person5MorningActivityTypeAndCompartmentItem?.Value != null || !string.IsNullOrEmpty(Person5MorningActivityDuration) || !string.IsNullOrEmpty(Person5MorningTimeInBathroomAfterActivity) || Person5MorningPersonHelpingWithBathItem?.People != null) {
					if (propertyName == "Person5MorningActivityTypeAndCompartmentItem" && Person5MorningActivityTypeAndCompartmentItem?.Value == null) {
						validationResultTypeAndMessage = new ValidationResultTypeAndMessage() {
							ValidationResultType = ValidationResultType.Warning,
						};
					}
					else if (propertyName == "Person5MorningActivityDuration" && Person5MorningActivityTypeAndCompartmentItem?.Value != null && (string.IsNullOrEmpty(Person5MorningActivityDuration) || !int.TryParse(Person5MorningActivityDuration, out var _) || !Person5MorningActivityDuration.IsAboveLowerBound(0.0, false))) {
						validationResultTypeAndMessage = ((!string.IsNullOrEmpty(Person5MorningActivityDuration)) ? new ValidationResultTypeAndMessage() {
							ValidationResultType = ValidationResultType.Error,
							Message = "Please enter a valid activity duration" + Environment.NewLine + "(integer > 0).",
						} : new ValidationResultTypeAndMessage() {
							ValidationResultType = ValidationResultType.Warning,
						});
					}
					else if (propertyName == "Person5MorningTimeInBathroomAfterActivity" && Person5MorningActivityTypeAndCompartmentItem?.Value != null && !string.IsNullOrEmpty(Person5MorningActivityDuration) && (string.IsNullOrEmpty(Person5MorningTimeInBathroomAfterActivity) || !int.TryParse(Person5MorningTimeInBathroomAfterActivity, out var _) || !Person5MorningTimeInBathroomAfterActivity.IsAboveLowerBound(0.0, false))) {
						validationResultTypeAndMessage = ((!string.IsNullOrEmpty(Person5MorningTimeInBathroomAfterActivity)) ? new ValidationResultTypeAndMessage() {
							ValidationResultType = ValidationResultType.Error,
							Message = "Please enter a valid time in bathroom after activity" + Environment.NewLine + "(integer > 0).",
						} : new ValidationResultTypeAndMessage() {
							ValidationResultType = ValidationResultType.Warning,
						});
					}
				}
				// Person5's evening session uses the same start test and field rules.
				if (Person5EveningActivityTypeAndCompartmentItem?.Value != null || !string.IsNullOrEmpty(Person5EveningActivityDuration) || !string.IsNullOrEmpty(Person5EveningTimeInBathroomAfterActivity) || Person5EveningPersonHelpingWithBathItem?.People != null) {
					if (propertyName == "Person5EveningActivityTypeAndCompartmentItem" && Person5EveningActivityTypeAndCompartmentItem?.Value == null) {
						validationResultTypeAndMessage = new ValidationResultTypeAndMessage() {
							ValidationResultType = ValidationResultType.Warning,
						};
					}
					else if (propertyName == "Person5EveningActivityDuration" && Person5EveningActivityTypeAndCompartmentItem?.Value != null && (string.IsNullOrEmpty(Person5EveningActivityDuration) || !int.TryParse(Person5EveningActivityDuration, out var _) || !Person5EveningActivityDuration.IsAboveLowerBound(0.0, false))) {
						validationResultTypeAndMessage = ((!string.IsNullOrEmpty(Person5EveningActivityDuration)) ? new ValidationResultTypeAndMessage() {
							ValidationResultType = ValidationResultType.Error,
							Message = "Please enter a valid activity duration" + Environment.NewLine + "(integer > 0).",
						} : new ValidationResultTypeAndMessage() {
							ValidationResultType = ValidationResultType.Warning,
						});
					}
					else if (propertyName == "Person5EveningTimeInBathroomAfterActivity" && Person5EveningActivityTypeAndCompartmentItem?.Value != null && !string.IsNullOrEmpty(Person5EveningActivityDuration) && (string.IsNullOrEmpty(Person5EveningTimeInBathroomAfterActivity) || !int.TryParse(Person5EveningTimeInBathroomAfterActivity, out var _) || !Person5EveningTimeInBathroomAfterActivity.IsAboveLowerBound(0.0, false))) {
						validationResultTypeAndMessage = ((!string.IsNullOrEmpty(Person5EveningTimeInBathroomAfterActivity)) ? new ValidationResultTypeAndMessage() {
							ValidationResultType = ValidationResultType.Error,
							Message = "Please enter a valid time in bathroom after activity" + Environment.NewLine + "(integer > 0).",
						} : new ValidationResultTypeAndMessage() {
							ValidationResultType = ValidationResultType.Warning,
						});
					}
				}
			}
			// Person6 checks run from NumberOfPersons 6.
			if (NumberOfPersons >= 6) {
				if (Person6MorningActivityTypeAndCompartmentItem?.Value != null || !string.IsNullOrEmpty(Person6MorningActivityDuration) || !string.IsNullOrEmpty(Person6MorningTimeInBathroomAfterActivity) || Person6MorningPersonHelpingWithBathItem?.People != null) {
					if (propertyName == "Person6MorningActivityTypeAndCompartmentItem" && Person6MorningActivityTypeAndCompartmentItem?.Value == null) {
						validationResultTypeAndMessage = new ValidationResultTypeAndMessage() {
							ValidationResultType = ValidationResultType.Warning,
						};
					}
					else if (propertyName == "Person6MorningActivityDuration" && Person6MorningActivityTypeAndCompartmentItem?.Value != null && (string.IsNullOrEmpty(Person6MorningActivityDuration) || !int.TryParse(Person6MorningActivityDuration, out var _) || !Person6MorningActivityDuration.IsAboveLowerBound(0.0, false))) {
						validationResultTypeAndMessage = ((!string.IsNullOrEmpty(Person6MorningActivityDuration)) ? new ValidationResultTypeAndMessage() {
							ValidationResultType = ValidationResultType.Error,
							Message = "Please enter a valid activity duration" + Environment.NewLine + "(integer > 0).",
						} : new ValidationResultTypeAndMessage() {
							ValidationResultType = ValidationResultType.Warning,
						});
					}
					else if (propertyName == "Person6MorningTimeInBathroomAfterActivity" && Person6MorningActivityTypeAndCompartmentItem?.Value != null && !string.IsNullOrEmpty(Person6MorningActivityDuration) && (string.IsNullOrEmpty(Person6MorningTimeInBathroomAfterActivity) || !int.TryParse(Person6MorningTimeInBathroomAfterActivity, out var _) || !Person6MorningTimeInBathroomAfterActivity.IsAboveLowerBound(0.0, false))) {
						validationResultTypeAndMessage = ((!string.IsNullOrEmpty(Person6MorningTimeInBathroomAfterActivity)) ? new ValidationResultTypeAndMessage() {
							ValidationResultType = ValidationResultType.Error,
							Message = "Please enter a valid time in bathroom after activity" + Environment.NewLine + "(integer > 0).",
						} : new ValidationResultTypeAndMessage() {
							ValidationResultType = ValidationResultType.Warning,
						});
					}
				}
				// Person6's evening uses the same start test and field rules as its morning.
				if (Person6EveningActivityTypeAndCompartmentItem?.Value != null || !string.IsNullOrEmpty(Person6EveningActivityDuration) || !string.IsNullOrEmpty(Person6EveningTimeInBathroomAfterActivity) || Person6EveningPersonHelpingWithBathItem?.People != null) {
					if (propertyName == "Person6EveningActivityTypeAndCompartmentItem" && Person6EveningActivityTypeAndCompartmentItem?.Value == null) {
						validationResultTypeAndMessage = new ValidationResultTypeAndMessage() {
							ValidationResultType = ValidationResultType.Warning,
						};
					}
					else if (propertyName == "Person6EveningActivityDuration" && Person6EveningActivityTypeAndCompartmentItem?.Value != null && (string.IsNullOrEmpty(Person6EveningActivityDuration) || !int.TryParse(Person6EveningActivityDuration, out var _) || !Person6EveningActivityDuration.IsAboveLowerBound(0.0, false))) {
						validationResultTypeAndMessage = ((!string.IsNullOrEmpty(Person6EveningActivityDuration)) ? new ValidationResultTypeAndMessage() {
							ValidationResultType = ValidationResultType.Error,
							Message = "Please enter a valid activity duration" + Environment.NewLine + "(integer > 0).",
						} : new ValidationResultTypeAndMessage() {
							ValidationResultType = ValidationResultType.Warning,
						});
					}
					else if (propertyName == "Person6EveningTimeInBathroomAfterActivity" && Person6EveningActivityTypeAndCompartmentItem?.Value != null && !string.IsNullOrEmpty(Person6EveningActivityDuration) && (string.IsNullOrEmpty(Person6EveningTimeInBathroomAfterActivity) || !int.TryParse(Person6EveningTimeInBathroomAfterActivity, out var _) || !Person6EveningTimeInBathroomAfterActivity.IsAboveLowerBound(0.0, false))) {
						validationResultTypeAndMessage = ((!string.IsNullOrEmpty(Person6EveningTimeInBathroomAfterActivity)) ? new ValidationResultTypeAndMessage() {
							ValidationResultType = ValidationResultType.Error,
							Message = "Please enter a valid time in bathroom after activity" + Environment.NewLine + "(integer > 0).",
						} : new ValidationResultTypeAndMessage() {
							ValidationResultType = ValidationResultType.Warning,
						});
					}
				}
			}
			// Person7 checks run from NumberOfPersons 7.
			if (NumberOfPersons >= 7) {
				if (Person7MorningActivityTypeAndCompartmentItem?.Value != null || !string.IsNullOrEmpty(Person7MorningActivityDuration) || !string.IsNullOrEmpty(Person7MorningTimeInBathroomAfterActivity) || Person7MorningPersonHelpingWithBathItem?.People != null) {
					if (propertyName == "Person7MorningActivityTypeAndCompartmentItem" && Person7MorningActivityTypeAndCompartmentItem?.Value == null) {
						validationResultTypeAndMessage = new ValidationResultTypeAndMessage() {
							ValidationResultType = ValidationResultType.Warning,
						};
					}
					else if (propertyName == "Person7MorningActivityDuration" && Person7MorningActivityTypeAndCompartmentItem?.Value != null && (string.IsNullOrEmpty(Person7MorningActivityDuration) || !int.TryParse(Person7MorningActivityDuration, out var _) || !Person7MorningActivityDuration.IsAboveLowerBound(0.0, false))) {
						validationResultTypeAndMessage = ((!string.IsNullOrEmpty(Person7MorningActivityDuration)) ? new ValidationResultTypeAndMessage() {
							ValidationResultType = ValidationResultType.Error,
							Message = "Please enter a valid activity duration" + Environment.NewLine + "(integer > 0).",
						} : new ValidationResultTypeAndMessage() {
							ValidationResultType = ValidationResultType.Warning,
						});
					}
					else if (propertyName == "Person7MorningTimeInBathroomAfterActivity" && Person7MorningActivityTypeAndCompartmentItem?.Value != null && !string.IsNullOrEmpty(Person7MorningActivityDuration) && (string.IsNullOrEmpty(Person7MorningTimeInBathroomAfterActivity) || !int.TryParse(Person7MorningTimeInBathroomAfterActivity, out var _) || !Person7MorningTimeInBathroomAfterActivity.IsAboveLowerBound(0.0, false))) {
						validationResultTypeAndMessage = ((!string.IsNullOrEmpty(Person7MorningTimeInBathroomAfterActivity)) ? new ValidationResultTypeAndMessage() {
							ValidationResultType = ValidationResultType.Error,
							Message = "Please enter a valid time in bathroom after activity" + Environment.NewLine + "(integer > 0).",
						} : new ValidationResultTypeAndMessage() {
							ValidationResultType = ValidationResultType.Warning,
						});
					}
				}
				// Person7's evening uses the same start test and field rules as its morning.
				if (Person7EveningActivityTypeAndCompartmentItem?.Value != null || !string.IsNullOrEmpty(Person7EveningActivityDuration) || !string.IsNullOrEmpty(Person7EveningTimeInBathroomAfterActivity) || Person7EveningPersonHelpingWithBathItem?.People != null) {
					if (propertyName == "Person7EveningActivityTypeAndCompartmentItem" && Person7EveningActivityTypeAndCompartmentItem?.Value == null) {
						validationResultTypeAndMessage = new ValidationResultTypeAndMessage() {
							ValidationResultType = ValidationResultType.Warning,
						};
					}
					else if (propertyName == "Person7EveningActivityDuration" && Person7EveningActivityTypeAndCompartmentItem?.Value != null && (string.IsNullOrEmpty(Person7EveningActivityDuration) || !int.TryParse(Person7EveningActivityDuration, out var _) || !Person7EveningActivityDuration.IsAboveLowerBound(0.0, false))) {
						validationResultTypeAndMessage = ((!string.IsNullOrEmpty(Person7EveningActivityDuration)) ? new ValidationResultTypeAndMessage() {
							ValidationResultType = ValidationResultType.Error,
							Message = "Please enter a valid activity duration" + Environment.NewLine + "(integer > 0).",
						} : new ValidationResultTypeAndMessage() {
							ValidationResultType = ValidationResultType.Warning,
						});
					}
					else if (propertyName == "Person7EveningTimeInBathroomAfterActivity" && Person7EveningActivityTypeAndCompartmentItem?.Value != null && !string.IsNullOrEmpty(Person7EveningActivityDuration) && (string.IsNullOrEmpty(Person7EveningTimeInBathroomAfterActivity) || !int.TryParse(Person7EveningTimeInBathroomAfterActivity, out var _) || !Person7EveningTimeInBathroomAfterActivity.IsAboveLowerBound(0.0, false))) {
						validationResultTypeAndMessage = ((!string.IsNullOrEmpty(Person7EveningTimeInBathroomAfterActivity)) ? new ValidationResultTypeAndMessage() {
							ValidationResultType = ValidationResultType.Error,
							Message = "Please enter a valid time in bathroom after activity" + Environment.NewLine + "(integer > 0).",
						} : new ValidationResultTypeAndMessage() {
							ValidationResultType = ValidationResultType.Warning,
						});
					}
				}
			}
			// Person8 checks run from NumberOfPersons 8, the largest household this method checks.
			if (NumberOfPersons >= 8) {
				if (Person8MorningActivityTypeAndCompartmentItem?.Value != null || !string.IsNullOrEmpty(Person8MorningActivityDuration) || !string.IsNullOrEmpty(Person8MorningTimeInBathroomAfterActivity) || Person8MorningPersonHelpingWithBathItem?.People != null) {
					if (propertyName == "Person8MorningActivityTypeAndCompartmentItem" && Person8MorningActivityTypeAndCompartmentItem?.Value == null) {
						validationResultTypeAndMessage = new ValidationResultTypeAndMessage() {
							ValidationResultType = ValidationResultType.Warning,
						};
					}
					else if (propertyName == "Person8MorningActivityDuration" && Person8MorningActivityTypeAndCompartmentItem?.Value != null && (string.IsNullOrEmpty(Person8MorningActivityDuration) || !int.TryParse(Person8MorningActivityDuration, out var _) || !Person8MorningActivityDuration.IsAboveLowerBound(0.0, false))) {
						validationResultTypeAndMessage = ((!string.IsNullOrEmpty(Person8MorningActivityDuration)) ? new ValidationResultTypeAndMessage() {
							ValidationResultType = ValidationResultType.Error,
							Message = "Please enter a valid activity duration" + Environment.NewLine + "(integer > 0).",
						} : new ValidationResultTypeAndMessage() {
							ValidationResultType = ValidationResultType.Warning,
						});
					}
					else if (propertyName == "Person8MorningTimeInBathroomAfterActivity" && Person8MorningActivityTypeAndCompartmentItem?.Value != null && !string.IsNullOrEmpty(Person8MorningActivityDuration) && (string.IsNullOrEmpty(Person8MorningTimeInBathroomAfterActivity) || !int.TryParse(Person8MorningTimeInBathroomAfterActivity, out var _) || !Person8MorningTimeInBathroomAfterActivity.IsAboveLowerBound(0.0, false))) {
						validationResultTypeAndMessage = ((!string.IsNullOrEmpty(Person8MorningTimeInBathroomAfterActivity)) ? new ValidationResultTypeAndMessage() {
							ValidationResultType = ValidationResultType.Error,
							Message = "Please enter a valid time in bathroom after activity" + Environment.NewLine + "(integer > 0).",
						} : new ValidationResultTypeAndMessage() {
							ValidationResultType = ValidationResultType.Warning,
						});
					}
				}
				// Person8's evening is the last per-person block; everything after it concerns the
				// household-wide settings.
				if (Person8EveningActivityTypeAndCompartmentItem?.Value != null || !string.IsNullOrEmpty(Person8EveningActivityDuration) || !string.IsNullOrEmpty(Person8EveningTimeInBathroomAfterActivity) || Person8EveningPersonHelpingWithBathItem?.People != null) {
					if (propertyName == "Person8EveningActivityTypeAndCompartmentItem" && Person8EveningActivityTypeAndCompartmentItem?.Value == null) {
						validationResultTypeAndMessage = new ValidationResultTypeAndMessage() {
							ValidationResultType = ValidationResultType.Warning,
						};
					}
					else if (propertyName == "Person8EveningActivityDuration" && Person8EveningActivityTypeAndCompartmentItem?.Value != null && (string.IsNullOrEmpty(Person8EveningActivityDuration) || !int.TryParse(Person8EveningActivityDuration, out var _) || !Person8EveningActivityDuration.IsAboveLowerBound(0.0, false))) {
						validationResultTypeAndMessage = ((!string.IsNullOrEmpty(Person8EveningActivityDuration)) ? new ValidationResultTypeAndMessage() {
							ValidationResultType = ValidationResultType.Error,
							Message = "Please enter a valid activity duration" + Environment.NewLine + "(integer > 0).",
						} : new ValidationResultTypeAndMessage() {
							ValidationResultType = ValidationResultType.Warning,
						});
					}
					else if (propertyName == "Person8EveningTimeInBathroomAfterActivity" && Person8EveningActivityTypeAndCompartmentItem?.Value != null && !string.IsNullOrEmpty(Person8EveningActivityDuration) && (string.IsNullOrEmpty(Person8EveningTimeInBathroomAfterActivity) || !int.TryParse(Person8EveningTimeInBathroomAfterActivity, out var _) || !Person8EveningTimeInBathroomAfterActivity.IsAboveLowerBound(0.0, false))) {
						validationResultTypeAndMessage = ((!string.IsNullOrEmpty(Person8EveningTimeInBathroomAfterActivity)) ? new ValidationResultTypeAndMessage() {
							ValidationResultType = ValidationResultType.Error,
							Message = "Please enter a valid time in bathroom after activity" + Environment.NewLine + "(integer > 0).",
						} : new ValidationResultTypeAndMessage() {
							ValidationResultType = ValidationResultType.Warning,
						});
					}
				}
			}
			// Checks the bathroom 1 morning end time, and is skipped entirely while
			// ActivityEndTimesMorningBathroom1Enabled is false. The hours field is checked on its
			// own. The minutes field is checked only once hours pass IsValidHours, so a bad hour
			// is reported on the hours field alone rather than on both.
			if (ActivityEndTimesMorningBathroom1Enabled && ((propertyName == "ActivityEndTimesMorningHoursBathroom1" && !ActivityEndTimesMorningHoursBathroom1.IsValidHours()) || (propertyName == "ActivityEndTimesMorningMinutesBathroom1" && ActivityEndTimesMorningHoursBathroom1.IsValidHours() && !ActivityEndTimesMorningMinutesBathroom1.IsValidMinutes()))) {
				// The ternary looks at both halves, so a rejected hours entry while minutes are
				// still blank is only a Warning, while the same entry with minutes filled in is an
				// Error.
				validationResultTypeAndMessage = (string.IsNullOrEmpty(ActivityEndTimesMorningHoursBathroom1) || string.IsNullOrEmpty(ActivityEndTimesMorningMinutesBathroom1) ? new ValidationResultTypeAndMessage() {
					ValidationResultType = ValidationResultType.Warning,
				} : new ValidationResultTypeAndMessage() {
					ValidationResultType = ValidationResultType.Error,
					Message = "Please enter a valid time.",
				});
			}
			// Applies the same hours-then-minutes pattern to the bathroom 1 evening end time,
			// gated by its own Enabled flag.
			if (ActivityEndTimesEveningBathroom1Enabled && ((propertyName == "ActivityEndTimesEveningHoursBathroom1" && !ActivityEndTimesEveningHoursBathroom1.IsValidHours()) || (propertyName == "ActivityEndTimesEveningMinutesBathroom1" && ActivityEndTimesEveningHoursBathroom1.IsValidHours() && !ActivityEndTimesEveningMinutesBathroom1.IsValidMinutes()))) {
				validationResultTypeAndMessage = (string.IsNullOrEmpty(ActivityEndTimesEveningHoursBathroom1) || string.IsNullOrEmpty(ActivityEndTimesEveningMinutesBathroom1) ? new ValidationResultTypeAndMessage() {
					ValidationResultType = ValidationResultType.Warning,
				} : new ValidationResultTypeAndMessage() {
					ValidationResultType = ValidationResultType.Error,
					Message = "Please enter a valid time.",
				});
			}
			// Checks the bathroom 2 morning end time. Only its Enabled flag gates this format
			// check; the cross-field checks below also depend on
			// IsNumberOfBathroomsWithShowersTwo.
			if (ActivityEndTimesMorningBathroom2Enabled && ((propertyName == "ActivityEndTimesMorningHoursBathroom2" && !ActivityEndTimesMorningHoursBathroom2.IsValidHours()) || (propertyName == "ActivityEndTimesMorningMinutesBathroom2" && ActivityEndTimesMorningHoursBathroom2.IsValidHours() && !ActivityEndTimesMorningMinutesBathroom2.IsValidMinutes()))) {
				validationResultTypeAndMessage = (string.IsNullOrEmpty(ActivityEndTimesMorningHoursBathroom2) || string.IsNullOrEmpty(ActivityEndTimesMorningMinutesBathroom2) ? new ValidationResultTypeAndMessage() {
					ValidationResultType = ValidationResultType.Warning,
				} : new ValidationResultTypeAndMessage() {
					ValidationResultType = ValidationResultType.Error,
					Message = "Please enter a valid time.",
				});
			}
			// Checks the bathroom 2 evening end time with the same pattern and its own Enabled
			// flag.
			if (ActivityEndTimesEveningBathroom2Enabled && ((propertyName == "ActivityEndTimesEveningHoursBathroom2" && !ActivityEndTimesEveningHoursBathroom2.IsValidHours()) || (propertyName == "ActivityEndTimesEveningMinutesBathroom2" && ActivityEndTimesEveningHoursBathroom2.IsValidHours() && !ActivityEndTimesEveningMinutesBathroom2.IsValidMinutes()))) {
				validationResultTypeAndMessage = (string.IsNullOrEmpty(ActivityEndTimesEveningHoursBathroom2) || string.IsNullOrEmpty(ActivityEndTimesEveningMinutesBathroom2) ? new ValidationResultTypeAndMessage() {
					ValidationResultType = ValidationResultType.Warning,
				} : new ValidationResultTypeAndMessage() {
					ValidationResultType = ValidationResultType.Error,
					Message = "Please enter a valid time.",
				});
			}
			int result;
			// The counts are parsed once up front: num and result feed the shower-interval rule
			// below, and flag with result2 feeds the bathroom-visit rule.
			bool num = int.TryParse(TimeBetweenConsecutiveShowersOrBaths, out result);
			int result2;
			bool flag = int.TryParse(MaximumBathroomVisits, out result2);
			int result3;
			// flag2 feeds the kitchen sink rule.
			bool flag2 = int.TryParse(MaximumKitchenSinkUses, out result3);
			// num2 is true when every enabled bathroom 1 end time has valid hours and minutes; a
			// disabled end time counts as valid. It gates the cross-field timing checks below, so
			// they never run against a malformed end time. The away-from-home start comparison
			// parses these strings with int.Parse only behind this gate.
			bool num2 = (!ActivityEndTimesMorningBathroom1Enabled || (ActivityEndTimesMorningHoursBathroom1.IsValidHours() && ActivityEndTimesMorningMinutesBathroom1.IsValidMinutes())) && (!ActivityEndTimesEveningBathroom1Enabled || (ActivityEndTimesEveningHoursBathroom1.IsValidHours() && ActivityEndTimesEveningMinutesBathroom1.IsValidMinutes()));
			// flag3 does the same for bathroom 2, but is simply true when
			// IsNumberOfBathroomsWithShowersTwo is false, so a one-bathroom home never waits on
			// bathroom 2's fields.
			bool flag3 = !IsNumberOfBathroomsWithShowersTwo || ((!ActivityEndTimesMorningBathroom2Enabled || (ActivityEndTimesMorningHoursBathroom2.IsValidHours() && ActivityEndTimesMorningMinutesBathroom2.IsValidMinutes())) && (!ActivityEndTimesEveningBathroom2Enabled || (ActivityEndTimesEveningHoursBathroom2.IsValidHours() && ActivityEndTimesEveningMinutesBathroom2.IsValidMinutes())));
			// The shower interval is a blank Warning, or an Error when the text is not an integer
			// or is 0 or less. For example, 30 passes, 0 and -10 fail, and 7.5 fails the parse.
			if (propertyName == "TimeBetweenConsecutiveShowersOrBaths") {
				if (string.IsNullOrEmpty(TimeBetweenConsecutiveShowersOrBaths)) {
					validationResultTypeAndMessage = new ValidationResultTypeAndMessage() {
						ValidationResultType = ValidationResultType.Warning,
					};
				}
				else if (!num || result <= 0) {
					validationResultTypeAndMessage = new ValidationResultTypeAndMessage() {
						ValidationResultType = ValidationResultType.Error,
						Message = "Please enter a valid time between bathroom stays and next shower/bath (integer > 0).",
					};
				}
				else if (num2 && flag3 && num && result > 0) {
					// Reached only when the interval is a positive integer and every enabled end
					// time is well formed.
					TimeValidationChecks timeValidationChecks = new TimeValidationChecks();
					// DoTimeSettingsCauseErrors receives the two services, an index and a test
					// name, but none of the strings held here, so its answer depends on what those
					// services hold at call time. Index 0 is paired with the message about morning
					// showers finishing after midnight, and index 1 with the evening message after
					// noon. Morning is tested first, so when both fail only the morning message is
					// shown.
					if (timeValidationChecks.DoTimeSettingsCauseErrors(_customSettingsService, _scenarioService, 0, "ActivityStartEndTimeValidationTest")) {
						validationResultTypeAndMessage = new ValidationResultTypeAndMessage() {
							ValidationResultType = ValidationResultType.Error,
							Message = "Insufficient time between midnight and time when all morning showers/baths are complete. Review the activity durations, morning activity end times, and the time between bathroom stays and next shower/tub bath.",
						};
					}
					else if (timeValidationChecks.DoTimeSettingsCauseErrors(_customSettingsService, _scenarioService, 1, "ActivityStartEndTimeValidationTest")) {
						// The evening test runs only when the morning test passes, so clearing a
						// morning problem can bring up an evening one on the next validation.
						validationResultTypeAndMessage = new ValidationResultTypeAndMessage() {
							ValidationResultType = ValidationResultType.Error,
							Message = "Insufficient time between noon and time when all evening showers/baths are complete. Review the activity durations, evening activity end times, and the time between bathroom stays and next shower/tub bath",
						};
					}
				}
			}
			// Bathroom visits are a blank Warning, or an Error when the text fails int.TryParse or
			// is negative; 0 is accepted. For example, 0 and 4 pass, while -1 and 2.5 fail.
			if (propertyName == "MaximumBathroomVisits") {
				if (string.IsNullOrEmpty(MaximumBathroomVisits)) {
					validationResultTypeAndMessage = new ValidationResultTypeAndMessage() {
						ValidationResultType = ValidationResultType.Warning,
					};
				}
				else if (!flag || result2 < 0) {
					validationResultTypeAndMessage = new ValidationResultTypeAndMessage() {
						ValidationResultType = ValidationResultType.Error,
						Message = "Please choose a valid number of bathroom visits.",
					};
				}
			}
			// Kitchen sink uses must parse as an int and pass both bound checks. Their true
			// arguments are paired with the inclusive range [0, 30] stated in the message.
			if (propertyName == "MaximumKitchenSinkUses") {
				if (string.IsNullOrEmpty(MaximumKitchenSinkUses)) {
					validationResultTypeAndMessage = new ValidationResultTypeAndMessage() {
						ValidationResultType = ValidationResultType.Warning,
					};
				}
				else if (!flag2 || !MaximumKitchenSinkUses.IsAboveLowerBound(0.0, true) || !MaximumKitchenSinkUses.IsBelowUpperBound(30.0, true)) {
					validationResultTypeAndMessage = new ValidationResultTypeAndMessage() {
						ValidationResultType = ValidationResultType.Error,
						Message = "Please enter a valid number of kitchen sink uses" + Environment.NewLine + "(integer in range [0, 30]).",
					};
				}
			}
			// When nobody is away from home, the away-from-home fields are never examined, and
			// whatever the earlier blocks set is returned unchanged.
			if (!ArePeopleAwayFromHome) {
				return validationResultTypeAndMessage;
			}
			// The away start time uses the same hours-then-minutes format check as the end times:
			// minutes are judged only once hours are valid.
			if ((propertyName == "AwayFromHomeStartTimeHours" && !AwayFromHomeStartTimeHours.IsValidHours()) || (propertyName == "AwayFromHomeStartTimeMinutes" && AwayFromHomeStartTimeHours.IsValidHours() && !AwayFromHomeStartTimeMinutes.IsValidMinutes())) {
				validationResultTypeAndMessage = (string.IsNullOrEmpty(AwayFromHomeStartTimeHours) || string.IsNullOrEmpty(AwayFromHomeStartTimeMinutes) ? new ValidationResultTypeAndMessage() {
					ValidationResultType = ValidationResultType.Warning,
				} : new ValidationResultTypeAndMessage() {
					ValidationResultType = ValidationResultType.Error,
					Message = "Please enter a valid time.",
				});
			}
			else if (((propertyName == "AwayFromHomeStartTimeHours" && AwayFromHomeStartTimeHours.IsValidHours() && AwayFromHomeStartTimeMinutes.IsValidMinutes()) && num2) && flag3) {
				// Reached only for the hours property, with both halves valid and every enabled
				// end time well formed, so each int.Parse below gets text that has already passed
				// IsValidHours or IsValidMinutes. Times become minutes within a twelve-hour span,
				// with hour 12 counted as 0: 9:05 becomes 545 and 12:40 becomes 40.
				int num3 = ((int.Parse(AwayFromHomeStartTimeHours) == 12) ? 0 : int.Parse(AwayFromHomeStartTimeHours)) * 60 + int.Parse(AwayFromHomeStartTimeMinutes);
				// num4 is bathroom 1's morning end time in minutes, or 0 when that end time is
				// disabled, so a disabled end time never raises the bar.
				int num4 = (ActivityEndTimesMorningBathroom1Enabled ? ((int.Parse(ActivityEndTimesMorningHoursBathroom1) == 12) ? 0 : int.Parse(ActivityEndTimesMorningHoursBathroom1)) * 60 + int.Parse(ActivityEndTimesMorningMinutesBathroom1) : 0);
				// num5 is bathroom 2's morning end time, or 0 unless the home has two shower
				// bathrooms and that end time is enabled.
				int num5 = (IsNumberOfBathroomsWithShowersTwo ? (ActivityEndTimesMorningBathroom2Enabled ? ((int.Parse(ActivityEndTimesMorningHoursBathroom2) == 12) ? 0 : int.Parse(ActivityEndTimesMorningHoursBathroom2)) * 60 + int.Parse(ActivityEndTimesMorningMinutesBathroom2) : 0) : 0);
				// The start must be strictly later than the later of the two end times. Example: a
				// start of 9:00 is 540, bathroom 1 ends at 8:45 (525) and bathroom 2 at 9:10
				// (550); 540 ≤ 550 gives an Error, and a start of exactly 9:10 fails too. Editing
				// only the minutes field does not rerun this comparison, since it is keyed on the
				// hours property.
				if (num3 <= Math.Max(num4, num5)) {
					validationResultTypeAndMessage = new ValidationResultTypeAndMessage() {
						ValidationResultType = ValidationResultType.Error,
						Message = "Compare the away from home start time here with the activity start and end times above. The away from home start time must occur after the time when all morning showers/baths are complete.",
					};
				}
			}
			// The away end time uses the same format pattern as the start time: blank halves give
			// a Warning, and filled but rejected ones an Error.
			if ((propertyName == "AwayFromHomeEndTimeHours" && !AwayFromHomeEndTimeHours.IsValidHours()) || (propertyName == "AwayFromHomeEndTimeMinutes" && AwayFromHomeEndTimeHours.IsValidHours() && !AwayFromHomeEndTimeMinutes.IsValidMinutes())) {
				validationResultTypeAndMessage = (string.IsNullOrEmpty(AwayFromHomeEndTimeHours) || string.IsNullOrEmpty(AwayFromHomeEndTimeMinutes) ? new ValidationResultTypeAndMessage() {
					ValidationResultType = ValidationResultType.Warning,
				} : new ValidationResultTypeAndMessage() {
					ValidationResultType = ValidationResultType.Error,
					Message = "Please enter a valid time.",
				});
			}
			else if (((propertyName == "AwayFromHomeEndTimeHours" && AwayFromHomeEndTimeHours.IsValidHours() && AwayFromHomeEndTimeMinutes.IsValidMinutes()) && num2) && flag3 && new TimeValidationChecks().DoTimeSettingsCauseErrors(_customSettingsService, _scenarioService, 1, "AwayFromHomeEveningValidationTest")) {
				// The evening test (index 1, AwayFromHomeEveningValidationTest) is built and
				// called only after the property, format and end-time conditions hold, because &&
				// stops at the first false operand. Like the start comparison, it is keyed on the
				// hours property alone.
				validationResultTypeAndMessage = new ValidationResultTypeAndMessage() {
					ValidationResultType = ValidationResultType.Error,
					Message = "Compare the away from home end time here with the activity start and end times and durations above. The away from home end time must occur before the time when all evening showers/baths begin.",
				};
			}
			// Reached for every property name when people are away from home; returns the last
			// result assigned, or null if nothing matched.
			return validationResultTypeAndMessage;
		}
    }
}
